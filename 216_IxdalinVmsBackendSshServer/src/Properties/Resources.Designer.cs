namespace Ixdalin.Vms.Backend.SshServer.Properties {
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
                    resourceMan = new global::System.Resources.ResourceManager("Ixdalin.Vms.Backend.SshServer.Properties.Resources", typeof(Resources).Assembly);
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

        internal static string SshServiceDescription {
            get {
                return ResourceManager.GetString("SshServiceDescription", resourceCulture);
            }
        }

        internal static string ConsoleStartMessageFormat {
            get {
                return ResourceManager.GetString("ConsoleStartMessageFormat", resourceCulture);
            }
        }

        internal static string ConsoleExitMessageFormat {
            get {
                return ResourceManager.GetString("ConsoleExitMessageFormat", resourceCulture);
            }
        }
    }
}
