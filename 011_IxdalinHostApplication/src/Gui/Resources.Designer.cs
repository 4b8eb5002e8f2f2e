namespace Ixdalin.HostApplication.Gui {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ixdalin.HostApplication.Gui.Resources", typeof(Resources).Assembly);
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
        
        internal static string BrowseGartevoFileDialogTitle {
            get {
                return ResourceManager.GetString("BrowseGartevoFileDialogTitle", resourceCulture);
            }
        }
        
        internal static string CreateFormsLoadingProgressMessage {
            get {
                return ResourceManager.GetString("CreateFormsLoadingProgressMessage", resourceCulture);
            }
        }
        
        internal static string FilterDescriptionGartevoConfigurationFiles {
            get {
                return ResourceManager.GetString("FilterDescriptionGartevoConfigurationFiles", resourceCulture);
            }
        }
        
        internal static string FormTitle {
            get {
                return ResourceManager.GetString("FormTitle", resourceCulture);
            }
        }
        
        internal static string GroupBoxText {
            get {
                return ResourceManager.GetString("GroupBoxText", resourceCulture);
            }
        }
        
        internal static string HelpText {
            get {
                return ResourceManager.GetString("HelpText", resourceCulture);
            }
        }
        
        internal static string LocalHostNotAllowed {
            get {
                return ResourceManager.GetString("LocalHostNotAllowed", resourceCulture);
            }
        }
        
        internal static string NewGartevoFileDialogTitle {
            get {
                return ResourceManager.GetString("NewGartevoFileDialogTitle", resourceCulture);
            }
        }
        
        internal static string ShowFormsLoadingProgressMessage {
            get {
                return ResourceManager.GetString("ShowFormsLoadingProgressMessage", resourceCulture);
            }
        }
        
        internal static string SingleInstanceAllowed {
            get {
                return ResourceManager.GetString("SingleInstanceAllowed", resourceCulture);
            }
        }
        
        internal static string UnknownErrorOccurred {
            get {
                return ResourceManager.GetString("UnknownErrorOccurred", resourceCulture);
            }
        }
        
        internal static string UserPreferencesLoadingProgressMessage {
            get {
                return ResourceManager.GetString("UserPreferencesLoadingProgressMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap IxdalinLogo {
            get {
                object obj = ResourceManager.GetObject("IxdalinLogo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
