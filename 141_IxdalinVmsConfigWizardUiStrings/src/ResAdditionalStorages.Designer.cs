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
    public class ResAdditionalStorages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResAdditionalStorages() {
        }
        
        /// <summary>
        ///    Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ixdalin.Vms.ConfigWizard.UiStrings.ResAdditionalStorages", typeof(ResAdditionalStorages).Assembly);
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
        ///    Sucht eine lokalisierte Zeichenfolge, die Additional storages ähnelt.
        /// </summary>
        public static string AdditionalStorages {
            get {
                return ResourceManager.GetString("AdditionalStorages", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Add storage ähnelt.
        /// </summary>
        public static string AddStorage {
            get {
                return ResourceManager.GetString("AddStorage", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Storage info ähnelt.
        /// </summary>
        public static string AddStorageTitle {
            get {
                return ResourceManager.GetString("AddStorageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die IP address ähnelt.
        /// </summary>
        public static string GridHeaderIpAddress {
            get {
                return ResourceManager.GetString("GridHeaderIpAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Storage type ähnelt.
        /// </summary>
        public static string GridHeaderStorageType {
            get {
                return ResourceManager.GetString("GridHeaderStorageType", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Invalid local storage type ähnelt.
        /// </summary>
        public static string InvalidLocalStorageType {
            get {
                return ResourceManager.GetString("InvalidLocalStorageType", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die IP address:&lt;span class=&quot;XX&quot;&gt;&lt;/span&gt; ähnelt.
        /// </summary>
        public static string IpAddress {
            get {
                return ResourceManager.GetString("IpAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Local storage connection failure ähnelt.
        /// </summary>
        public static string LocalStorageConnectionFailure {
            get {
                return ResourceManager.GetString("LocalStorageConnectionFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Local storage error:&lt;span class=&quot;XX&quot;&gt;&lt;/span&gt; ähnelt.
        /// </summary>
        public static string LocalStorageError {
            get {
                return ResourceManager.GetString("LocalStorageError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Local storage is not ready for recording: ähnelt.
        /// </summary>
        public static string LocalStorageIsNotReadyForRecording {
            get {
                return ResourceManager.GetString("LocalStorageIsNotReadyForRecording", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Local storage prepare is succeeded! ähnelt.
        /// </summary>
        public static string LocalStoragePrepareIsSucceeded {
            get {
                return ResourceManager.GetString("LocalStoragePrepareIsSucceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Local storage is present in configuration ähnelt.
        /// </summary>
        public static string LocalStoragePresent {
            get {
                return ResourceManager.GetString("LocalStoragePresent", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Additional storages configuration ähnelt.
        /// </summary>
        public static string PageCaption {
            get {
                return ResourceManager.GetString("PageCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Remote storage connection failure ähnelt.
        /// </summary>
        public static string RemoteStorageConnectionFailure {
            get {
                return ResourceManager.GetString("RemoteStorageConnectionFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Remote storage is not ready for recording: ähnelt.
        /// </summary>
        public static string RemoteStorageIsNotReadyForRecording {
            get {
                return ResourceManager.GetString("RemoteStorageIsNotReadyForRecording", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Remove storage ähnelt.
        /// </summary>
        public static string RemoveStorage {
            get {
                return ResourceManager.GetString("RemoveStorage", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die To prepare local iSCSI storage for usage press &quot;Prepare&quot; button. ähnelt.
        /// </summary>
        public static string RightPanelText {
            get {
                return ResourceManager.GetString("RightPanelText", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Storage error:&lt;span class=&quot;XX&quot;&gt;&lt;/span&gt; ähnelt.
        /// </summary>
        public static string StorageError {
            get {
                return ResourceManager.GetString("StorageError", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Storage prepare is succeeded! ähnelt.
        /// </summary>
        public static string StoragePrepareIsSucceeded {
            get {
                return ResourceManager.GetString("StoragePrepareIsSucceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die No local or remote storages are present in configuration! ähnelt.
        /// </summary>
        public static string StoragesAreNotPresentInConfiguration {
            get {
                return ResourceManager.GetString("StoragesAreNotPresentInConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Storage type ähnelt.
        /// </summary>
        public static string StorageType {
            get {
                return ResourceManager.GetString("StorageType", resourceCulture);
            }
        }
    }
}
