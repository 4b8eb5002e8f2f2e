namespace Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Resource {
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resource() {
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.Resource", typeof(Resource).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
		
		internal static string AddDeviceError {
			get {
				return ResourceManager.GetString("AddDeviceError", resourceCulture);
			}
		}
		
		internal static string CameraName {
			get {
				return ResourceManager.GetString("CameraName", resourceCulture);
			}
		}
		
		internal static string DeviceListBullet {
			get {
				return ResourceManager.GetString("DeviceListBullet", resourceCulture);
			}
		}
		
		internal static string DeviceListEllipsis {
			get {
				return ResourceManager.GetString("DeviceListEllipsis", resourceCulture);
			}
		}
		
		internal static string InitialPasswordCouldNotBeSet {
			get {
				return ResourceManager.GetString("InitialPasswordCouldNotBeSet", resourceCulture);
			}
		}
		
		internal static string MaxLogicalNumberReached {
			get {
				return ResourceManager.GetString("MaxLogicalNumberReached", resourceCulture);
			}
		}
		
		internal static string MessageMultipleStreamingGatewaysScanError {
			get {
				return ResourceManager.GetString("MessageMultipleStreamingGatewaysScanError", resourceCulture);
			}
		}
		
		internal static string MessageStreamingGatewayScanError {
			get {
				return ResourceManager.GetString("MessageStreamingGatewayScanError", resourceCulture);
			}
		}
		
		internal static string PasswordEnforcementCouldNotBeDisabled {
			get {
				return ResourceManager.GetString("PasswordEnforcementCouldNotBeDisabled", resourceCulture);
			}
		}
		
		internal static string ProgressAdding {
			get {
				return ResourceManager.GetString("ProgressAdding", resourceCulture);
			}
		}
		
		internal static string ProgressError {
			get {
				return ResourceManager.GetString("ProgressError", resourceCulture);
			}
		}
		
		internal static string ProgressRemoving {
			get {
				return ResourceManager.GetString("ProgressRemoving", resourceCulture);
			}
		}
		
		internal static string ProgressUpdating {
			get {
				return ResourceManager.GetString("ProgressUpdating", resourceCulture);
			}
		}
		
		internal static string VrmReachableViaHttpsButNotViaRcpp {
			get {
				return ResourceManager.GetString("VrmReachableViaHttpsButNotViaRcpp", resourceCulture);
			}
		}
		
		internal static string VrmsNotReachableViaRcpp {
			get {
				return ResourceManager.GetString("VrmsNotReachableViaRcpp", resourceCulture);
			}
		}
	}
}
