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
		
		public partial class Drawable
		{
			
			// aapt resource value: 0x7F020000
			public const int SearchBackground = 2130837504;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {}
		}
		
		public partial class Layout
		{
			
			// aapt resource value: 0x7F040000
			public const int Tabs = 2130968576;
			
			// aapt resource value: 0x7F040001
			public const int Toolbar = 2130968577;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {}
		}
		
		public partial class @Style
		{
			
			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {}
		}
		
		public partial class @Xml
		{
			
			// aapt resource value: 0x7F080000
			public const int xamarin_essentials_fileprovider_file_paths = 2131230720;
			
			static Xml()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {}
		}
	}
}
#pragma warning restore 1591
