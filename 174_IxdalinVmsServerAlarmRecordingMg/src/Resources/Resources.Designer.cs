namespace Ixdalin.Vms.Server.AlarmRecordingMgr.Resources {
    // Strongly-typed resource class for the strings this part reads (the designer file and its resx were missing;
    // the texts are written from their use in the alarm email and the truncation warning).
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
                    resourceMan = new global::System.Resources.ResourceManager("Ixdalin.Vms.Server.AlarmRecordingMgr.Resources.Resources", typeof(Resources).Assembly);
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

        internal static string AlarmTitle {
            get {
                return ResourceManager.GetString("AlarmTitle", resourceCulture);
            }
        }

        internal static string AlarmDate {
            get {
                return ResourceManager.GetString("AlarmDate", resourceCulture);
            }
        }

        internal static string AlarmDateSuffix {
            get {
                return ResourceManager.GetString("AlarmDateSuffix", resourceCulture);
            }
        }

        internal static string AlarmPriority {
            get {
                return ResourceManager.GetString("AlarmPriority", resourceCulture);
            }
        }

        internal static string AlarmDevice {
            get {
                return ResourceManager.GetString("AlarmDevice", resourceCulture);
            }
        }

        internal static string AdditionalDataExceedsMaximumSize {
            get {
                return ResourceManager.GetString("AdditionalDataExceedsMaximumSize", resourceCulture);
            }
        }
    }
}
