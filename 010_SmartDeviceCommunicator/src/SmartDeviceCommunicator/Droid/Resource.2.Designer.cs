#pragma warning disable 1591

namespace SmartDeviceCommunicator.Droid {
	/// <summary>
	/// AUTO-GENERATED Resource designer
	/// </summary>
	public partial class Resource {
		
		public partial class Style {
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591
