#pragma warning disable 1591

namespace PelroTra.Droid
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute ("Xamarin.Android.Build.Tasks", "12.3.0.26")]
	public partial class Resource
	{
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
