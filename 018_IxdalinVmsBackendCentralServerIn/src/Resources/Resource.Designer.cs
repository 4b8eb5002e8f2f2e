// Strongly typed access to Resource.resx (the designer file was missing; written for the members the code reads).
namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan.Imp.Resources {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan.Imp.Resources.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string SameDeviceConnectedUnderOtherCredentials {
            get {
                return ResourceManager.GetString("SameDeviceConnectedUnderOtherCredentials", Culture);
            }
        }

        internal static string ScansQueueIsFull {
            get {
                return ResourceManager.GetString("ScansQueueIsFull", Culture);
            }
        }

        internal static string ScanResultsNotReady {
            get {
                return ResourceManager.GetString("ScanResultsNotReady", Culture);
            }
        }

        internal static string KeypadName {
            get {
                return ResourceManager.GetString("KeypadName", Culture);
            }
        }

        internal static string DoorName {
            get {
                return ResourceManager.GetString("DoorName", Culture);
            }
        }
    }
}
