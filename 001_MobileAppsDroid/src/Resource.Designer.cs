#pragma warning disable 1591

namespace MobileApps.Droid {
	
	
	/// <summary>Auto-generated unique identification. Do not change.</summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
	public partial class Resource {
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
		}
	}
}
#pragma warning restore 1591
