namespace Ixdalin.Vms.ConfigWizard.UiStrings {
    /// <summary>
    ///    Ein stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ResConfigWizardApp {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResConfigWizardApp() {
        }
        
        /// <summary>
        ///    Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ixdalin.Vms.ConfigWizard.UiStrings.ResConfigWizardApp", typeof(ResConfigWizardApp).Assembly);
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
        ///    Sucht eine lokalisierte Zeichenfolge, die Activating configuration on the Management Server ähnelt.
        /// </summary>
        public static string ActivatingConfigurationOnTheCentralServer {
            get {
                return ResourceManager.GetString("ActivatingConfigurationOnTheCentralServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Apply ähnelt.
        /// </summary>
        public static string Apply {
            get {
                return ResourceManager.GetString("Apply", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Applying basic settings ähnelt.
        /// </summary>
        public static string ApplyingBasicSettings {
            get {
                return ResourceManager.GetString("ApplyingBasicSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Applying network settings ähnelt.
        /// </summary>
        public static string ApplyingNetworkSettings {
            get {
                return ResourceManager.GetString("ApplyingNetworkSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Cancel ähnelt.
        /// </summary>
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Cancelling changing device IP addresses ähnelt.
        /// </summary>
        public static string CancelingChangingDeviceIpAddresses {
            get {
                return ResourceManager.GetString("CancelingChangingDeviceIpAddresses", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Cancelling devices scan please wait ähnelt.
        /// </summary>
        public static string CancellingDevicesScanPleaseWait {
            get {
                return ResourceManager.GetString("CancellingDevicesScanPleaseWait", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Cancelling please wait ähnelt.
        /// </summary>
        public static string CancellingPleaseWait {
            get {
                return ResourceManager.GetString("CancellingPleaseWait", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Changing device IP addresses ähnelt.
        /// </summary>
        public static string ChangingDeviceIpAddresses {
            get {
                return ResourceManager.GetString("ChangingDeviceIpAddresses", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Checking configuration ähnelt.
        /// </summary>
        public static string CheckingConfiguration {
            get {
                return ResourceManager.GetString("CheckingConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Checking for VRM service ähnelt.
        /// </summary>
        public static string CheckingForVrmService {
            get {
                return ResourceManager.GetString("CheckingForVrmService", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Checking for configuration service ähnelt.
        /// </summary>
        public static string CheckingForWebServiceHost {
            get {
                return ResourceManager.GetString("CheckingForWebServiceHost", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Checking license ähnelt.
        /// </summary>
        public static string CheckingLicense {
            get {
                return ResourceManager.GetString("CheckingLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Preparing devices ähnelt.
        /// </summary>
        public static string ConfiguredDecoderDevicesPreparing {
            get {
                return ResourceManager.GetString("ConfiguredDecoderDevicesPreparing", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Preparing devices ähnelt.
        /// </summary>
        public static string ConfiguredDvrDevicesPreparing {
            get {
                return ResourceManager.GetString("ConfiguredDvrDevicesPreparing", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Preparing devices ähnelt.
        /// </summary>
        public static string ConfiguredVRMDevicePreparing {
            get {
                return ResourceManager.GetString("ConfiguredVRMDevicePreparing", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Connecting to the Management Server ähnelt.
        /// </summary>
        public static string ConnectingToTheCentralServer {
            get {
                return ResourceManager.GetString("ConnectingToTheCentralServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Exit ähnelt.
        /// </summary>
        public static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Exporting tables ähnelt.
        /// </summary>
        public static string ExportingTables {
            get {
                return ResourceManager.GetString("ExportingTables", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Filling model with configuration devices ähnelt.
        /// </summary>
        public static string FillModelWithConfigurationDevices {
            get {
                return ResourceManager.GetString("FillModelWithConfigurationDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Finish configuration ähnelt.
        /// </summary>
        public static string FinishСonfiguration {
            get {
                return ResourceManager.GetString("FinishСonfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Importing configuration ähnelt.
        /// </summary>
        public static string ImportingConfiguration {
            get {
                return ResourceManager.GetString("ImportingConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die None ähnelt.
        /// </summary>
        public static string LicenseFeatureTypeNoneName {
            get {
                return ResourceManager.GetString("LicenseFeatureTypeNoneName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die According to license patterns check result is that value &apos;{0}&apos; isn&apos;t valid string value. Required value pattern is &apos;{1}&apos;. ähnelt.
        /// </summary>
        public static string LicenseStringFeatureInvalid {
            get {
                return ResourceManager.GetString("LicenseStringFeatureInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Loading components ähnelt.
        /// </summary>
        public static string LoadingComponents {
            get {
                return ResourceManager.GetString("LoadingComponents", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Preparing iSCSI storage ähnelt.
        /// </summary>
        public static string LocalStoragePreparing {
            get {
                return ResourceManager.GetString("LocalStoragePreparing", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Configuration Wizard [Read-only] ähnelt.
        /// </summary>
        public static string MainWindowTitle {
            get {
                return ResourceManager.GetString("MainWindowTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Next &gt; ähnelt.
        /// </summary>
        public static string Next {
            get {
                return ResourceManager.GetString("Next", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die OK ähnelt.
        /// </summary>
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Only single instance allowed! ähnelt.
        /// </summary>
        public static string OnlySingleInstanceAllowed {
            get {
                return ResourceManager.GetString("OnlySingleInstanceAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Please contact your system administrator ähnelt.
        /// </summary>
        public static string PleaseContactYourSystemAdministrator {
            get {
                return ResourceManager.GetString("PleaseContactYourSystemAdministrator", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Preparing local mobile video service ähnelt.
        /// </summary>
        public static string PreparingLocalMobileVideoService {
            get {
                return ResourceManager.GetString("PreparingLocalMobileVideoService", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Quit ähnelt.
        /// </summary>
        public static string Quit {
            get {
                return ResourceManager.GetString("Quit", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Reboot ähnelt.
        /// </summary>
        public static string Reboot {
            get {
                return ResourceManager.GetString("Reboot", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Reset license check ähnelt.
        /// </summary>
        public static string ResetLicenseWizard {
            get {
                return ResourceManager.GetString("ResetLicenseWizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Save and activate later ähnelt.
        /// </summary>
        public static string SaveAndActivate {
            get {
                return ResourceManager.GetString("SaveAndActivate", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Save and activate now ähnelt.
        /// </summary>
        public static string SaveWithoutActivating {
            get {
                return ResourceManager.GetString("SaveWithoutActivating", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Saving configuration ähnelt.
        /// </summary>
        public static string SavingConfiguration {
            get {
                return ResourceManager.GetString("SavingConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Saving configuration backup copy ähnelt.
        /// </summary>
        public static string SavingConfigurationBackupCopy {
            get {
                return ResourceManager.GetString("SavingConfigurationBackupCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Scanning for devices, please wait ähnelt.
        /// </summary>
        public static string ScanningForDevicesPleaseWait {
            get {
                return ResourceManager.GetString("ScanningForDevicesPleaseWait", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Setting device default passwords ähnelt.
        /// </summary>
        public static string SetDevicesDefaultPassword {
            get {
                return ResourceManager.GetString("SetDevicesDefaultPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Preparing storage ähnelt.
        /// </summary>
        public static string StoragePreparing {
            get {
                return ResourceManager.GetString("StoragePreparing", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Storages are already present in the configuration: ähnelt.
        /// </summary>
        public static string StoragesPresentInConfiguration {
            get {
                return ResourceManager.GetString("StoragesPresentInConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Updating related configuration devices ähnelt.
        /// </summary>
        public static string UpdateRelatedConfigurationDevices {
            get {
                return ResourceManager.GetString("UpdateRelatedConfigurationDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Updating logged in user credentials ähnelt.
        /// </summary>
        public static string UpdatingLoggedInUserCredentials {
            get {
                return ResourceManager.GetString("UpdatingLoggedInUserCredentials", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Updating port mapping ähnelt.
        /// </summary>
        public static string UpdatingPortMappings {
            get {
                return ResourceManager.GetString("UpdatingPortMappings", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Waiting for the IP address ähnelt.
        /// </summary>
        public static string WaitingForTheIpAddress {
            get {
                return ResourceManager.GetString("WaitingForTheIpAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Waiting for the Management Server ähnelt.
        /// </summary>
        public static string WaitingForTheManagementServer {
            get {
                return ResourceManager.GetString("WaitingForTheManagementServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Wizard needs re-authentication ähnelt.
        /// </summary>
        public static string WizardNeedsReAuthentication {
            get {
                return ResourceManager.GetString("WizardNeedsReAuthentication", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die The configuration wizard will be restarted because the import of the exported Configuration.gartevo file changed the user configuration. ähnelt.
        /// </summary>
        public static string WizardWillBeRestarted {
            get {
                return ResourceManager.GetString("WizardWillBeRestarted", resourceCulture);
            }
        }
    }
}
