namespace Ixdalin.Vms.Config.TooltipProvider {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ixdalin.Vms.Config.TooltipProvider.Resource", typeof(Resource).Assembly);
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

        internal static string DescriptorSeparator {
            get {
                return ResourceManager.GetString("DescriptorSeparator", resourceCulture);
            }
        }
        
        internal static string DibosWarning {
            get {
                return ResourceManager.GetString("DibosWarning", resourceCulture);
            }
        }

        internal static string StreamingGatewayLineInfo {
            get {
                return ResourceManager.GetString("StreamingGatewayLineInfo", resourceCulture);
            }
        }

        internal static string VrmConfigMigrationRequired {
            get {
                return ResourceManager.GetString("VrmConfigMigrationRequired", resourceCulture);
            }
        }
        
        internal static string VrmUpgradeRequired {
            get {
                return ResourceManager.GetString("VrmUpgradeRequired", resourceCulture);
            }
        }
        
        internal static string VsgUpgradeRequired {
            get {
                return ResourceManager.GetString("VsgUpgradeRequired", resourceCulture);
            }
        }
    }
}
