namespace Ixdalin.Vms.ConfigWizard.UiStrings {
    /// <summary>
    ///    Ein stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ResConfigWizardAppTasks {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResConfigWizardAppTasks() {
        }
        
        /// <summary>
        ///    Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ixdalin.Vms.ConfigWizard.UiStrings.ResConfigWizardAppTasks", typeof(ResConfigWizardAppTasks).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///    Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///    Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Configuration #generation_end_date# ähnelt.
        /// </summary>
        public static string CONFIG_WIZARD_ACTIVATION_LABEL_NAME {
            get {
                return ResourceManager.GetString("CONFIG_WIZARD_ACTIVATION_LABEL_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die The following devices are configured but not in the default password change state: 
        ///
        ///{0}
        ///
        ///These devices would not be in conflict with the DVR/GARTEVO later. If you wish to configure them , remove them from the configuration and repeat the steps above. ähnelt.
        /// </summary>
        public static string DEVICES_ARE_IN_CONFLICT_WITH_DVR {
            get {
                return ResourceManager.GetString("DEVICES_ARE_IN_CONFLICT_WITH_DVR", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die The following devices are configured but not in the default password change state and removed from the configuration because they would be in conflict with DVR/GARTEVO system: 
        ///
        ///{0}
        ///
        ///To configure them later, please repeat  the steps above while they are in password change state. ähnelt.
        /// </summary>
        public static string DEVICES_ARE_IN_CONFLICT_WITH_DVR_REMOVED {
            get {
                return ResourceManager.GetString("DEVICES_ARE_IN_CONFLICT_WITH_DVR_REMOVED", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die [ERROR] does not have any valid unicast IPv4 address! ähnelt.
        /// </summary>
        public static string DoesNotHaveAnyValidUnicastIPv4Address {
            get {
                return ResourceManager.GetString("DoesNotHaveAnyValidUnicastIPv4Address", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die {0} ({1}) ähnelt.
        /// </summary>
        public static string NetworkAdapterDisplayNamePattern {
            get {
                return ResourceManager.GetString("NetworkAdapterDisplayNamePattern", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die These panes are not mapped to this public address on the client computer or are shadowed by another port mapping:
        ///{0}, ähnelt.
        /// </summary>
        public static string PortMappingUnmappedAdressesFormatString {
            get {
                return ResourceManager.GetString("PortMappingUnmappedAdressesFormatString", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Other ähnelt.
        /// </summary>
        public static string StorageDeviceTypeOther {
            get {
                return ResourceManager.GetString("StorageDeviceTypeOther", resourceCulture);
            }
        }
    }
}
