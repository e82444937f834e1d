/*
 * Registers, through the assembly-level ExportRenderer attribute, a renderer for every
 * Xamarin.Forms Editor that builds its native text field itself, so each editor's keyboard action
 * key is set when the control is created.
 */
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Editor), typeof(PageApp.Xamarin.AdvancedEditorRenderer))]

namespace PageApp.Xamarin
{
	internal class AdvancedEditorRenderer : global::Xamarin.Forms.Platform.Android.EditorRenderer
	{
		public AdvancedEditorRenderer(Context context) : base(context)
		{
			

		}

		/// <summary>
		/// ImeAction.Done makes the soft keyboard show a Done key instead of the default action.
		/// </summary>
		protected override global::Xamarin.Forms.Platform.Android.FormsEditText CreateNativeControl()
		{
			// Built on the Context handed to the constructor, read back here through the
			// renderer's Context property.
			global::Xamarin.Forms.Platform.Android.FormsEditText result = new global::Xamarin.Forms.Platform.Android.FormsEditText(Context);
			result.ImeOptions = ImeAction.Done;
			return result;
		}




	}
}
