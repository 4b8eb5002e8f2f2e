namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl {
    // Strongly-typed resource class for the strings this part reads (the designer file was missing).
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string AlarmQueueAlmostFull {
            get {
                return ResourceManager.GetString("AlarmQueueAlmostFull", resourceCulture);
            }
        }

        internal static string AlarmQueueFull {
            get {
                return ResourceManager.GetString("AlarmQueueFull", resourceCulture);
            }
        }

        internal static string InvalidAlarmListFile {
            get {
                return ResourceManager.GetString("InvalidAlarmListFile", resourceCulture);
            }
        }

        internal static string FailureLoadingAlarmList {
            get {
                return ResourceManager.GetString("FailureLoadingAlarmList", resourceCulture);
            }
        }
    }
}
