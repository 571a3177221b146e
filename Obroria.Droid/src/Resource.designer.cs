#pragma warning disable 1591

namespace Obroria.Droid {
	
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.0.0.73")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public partial class Animation {
			
			// aapt resource value: 0x7f010000
			public const int pop_in_anim = 2130771968;
			
			// aapt resource value: 0x7f010001
			public const int pop_to_top_anim = 2130771969;
			
			// aapt resource value: 0x7f010002
			public const int push_download_hub_out_anim = 2130771970;
			
			// aapt resource value: 0x7f010003
			public const int push_in_anim = 2130771971;
			
			// aapt resource value: 0x7f010004
			public const int push_out_anim = 2130771972;
			
			// aapt resource value: 0x7f010005
			public const int slide_in_place_anim = 2130771973;
			
			// aapt resource value: 0x7f010006
			public const int slide_out_anim = 2130771974;
			
			// aapt resource value: 0x7f010007
			public const int slide_up_anim = 2130771975;
			
			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation() {
			}
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f080000
			public const int action_bar = 2131230720;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f0b0000
			public const int PetParentTabLayout = 2131427328;
			
			// aapt resource value: 0x7f0b0001
			public const int PetParentToolbarLayout = 2131427329;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
	}
}
#pragma warning restore 1591
