#pragma warning disable 1591

namespace ElbeRix.Flow.Client.Android.NG {
	
	
	/// <summary>
	///  Wrapper class for Android resources.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		public partial class Styleable {
			
			private Styleable() {
			}
		}
		
		public partial class Xml {
			
			public const int app_restrictions = 2132017152;
			
			public const int FlowSettings = 2132017153;
			
			public const int image_share_filepaths = 2132017154;
			
			public const int network_security_config = 2132017155;
			
			public const int provider_paths = 2132017156;
			
			public const int standalone_badge = 2132017157;
			
			public const int standalone_badge_gravity_bottom_end = 2132017158;
			
			public const int standalone_badge_gravity_bottom_start = 2132017159;
			
			public const int standalone_badge_gravity_top_start = 2132017160;
			
			public const int standalone_badge_offset = 2132017161;
			
			public const int xamarin_essentials_fileprovider_file_paths = 2132017162;
			
			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
		}
	}
}
