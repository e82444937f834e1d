/*
 * Concrete platform helper that PlatformUtilsInterface.Instance creates; it adds nothing beyond
 * PlatformUtilsAndroid.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using XFAndroidFullScreen;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PageApp.Xamarin
{
	public class PlatformUtils : PlatformUtilsAndroid
	{
		public PlatformUtils() : base()
		{
		}


	}
}
