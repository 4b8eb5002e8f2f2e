namespace ObjectRepository.Packages.Atm.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resource() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ObjectRepository.Packages.Atm.Resources.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        /// <summary>Default display name of an ATM device.</summary>
        internal static string AtmDevice {
            get { return ResourceManager.GetString("AtmDevice", resourceCulture); }
        }
        
        /// <summary>Display name of an ATM of a DTP, followed by its 1-based number.</summary>
        internal static string AtmDisplayName {
            get { return ResourceManager.GetString("AtmDisplayName", resourceCulture); }
        }
        
        /// <summary>Default display name of a DTP device.</summary>
        internal static string DtpDevice {
            get { return ResourceManager.GetString("DtpDevice", resourceCulture); }
        }
    }
}
