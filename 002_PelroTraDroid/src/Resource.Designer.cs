#pragma warning disable 1591

namespace PelroTra.Droid {
	
	
	/// <summary>
	///  Class containing all the different resources.
	///  A lot of the data contained in this class was pulled automatically from the
	///  application manifest, using the "ResourceDesignerGenerator" custom tool.  This
	///  tool re-runs automatically whenever the file containing the resource data is modified.
	///  You shouldn't modify the generated information by hand.  Use the Resources.resx file
	///  instead (Whenever possible, to enforce resource naming standards).
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "12.3.0.26")]
	public partial class Resource {
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
	}
}
#pragma warning restore 1591
