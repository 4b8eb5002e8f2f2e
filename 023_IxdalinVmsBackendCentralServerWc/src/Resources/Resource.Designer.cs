// Strongly typed access to Resource.resx (the designer file was missing; written for the members the code reads).
namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Resources {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Resources.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture { get; set; }
        
        internal static string AllCamerasAccessDenied {
            get {
                return ResourceManager.GetString("AllCamerasAccessDenied", Culture);
            }
        }
    }
}
