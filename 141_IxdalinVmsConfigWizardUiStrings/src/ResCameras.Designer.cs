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
    public class ResCameras {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResCameras() {
        }
        
        /// <summary>
        ///    Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ixdalin.Vms.ConfigWizard.UiStrings.ResCameras", typeof(ResCameras).Assembly);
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
        ///    Sucht eine lokalisierte Zeichenfolge, die Camera settings ähnelt.
        /// </summary>
        public static string CameraSettings {
            get {
                return ResourceManager.GetString("CameraSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Live &amp; Alarm stream settings ähnelt.
        /// </summary>
        public static string GridHeaderCameraLiveAlarmStreamSetting {
            get {
                return ResourceManager.GetString("GridHeaderCameraLiveAlarmStreamSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Recording stream settings ähnelt.
        /// </summary>
        public static string GridHeaderCameraRecordingStreamSetting {
            get {
                return ResourceManager.GetString("GridHeaderCameraRecordingStreamSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Device name ähnelt.
        /// </summary>
        public static string GridHeaderDeviceName {
            get {
                return ResourceManager.GetString("GridHeaderDeviceName", resourceCulture);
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
        ///    Sucht eine lokalisierte Zeichenfolge, die Logical Tree folder ähnelt.
        /// </summary>
        public static string GridHeaderLogicalTreeFolder {
            get {
                return ResourceManager.GetString("GridHeaderLogicalTreeFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die No change ähnelt.
        /// </summary>
        public static string NoChange {
            get {
                return ResourceManager.GetString("NoChange", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Camera settings ähnelt.
        /// </summary>
        public static string PageCaption {
            get {
                return ResourceManager.GetString("PageCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Preview ähnelt.
        /// </summary>
        public static string PreviewTitle {
            get {
                return ResourceManager.GetString("PreviewTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die &lt;p&gt;
        ///Is displayed if automatically discovered cameras are added to the logical folder.
        ///&lt;/p&gt; ähnelt.
        /// </summary>
        public static string RightPanelText1 {
            get {
                return ResourceManager.GetString("RightPanelText1", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die &lt;p&gt;You can change the logical folder in the &lt;strong&gt; Logical Tree folder &lt;/strong&gt; column by selecting the necessary folder from the drop-down list.&lt;/p&gt;
        ///&lt;p/&gt;
        ///&lt;p&gt;If a folder is available in the selected folder, you can select it from the drop-down list.&lt;/p&gt;
        ///&lt;p&gt;If the folder is not available in the selected folder, specify the folder relative to the selected folder. Use the ‘&apos;\’ character as a separator.&lt;/p&gt;
        ///&lt;p&gt;Use the &apos;\&apos; character at the beginning of the folder name to change the folder [rest of string was truncated]&quot;; ähnelt.
        /// </summary>
        public static string RightPanelText2 {
            get {
                return ResourceManager.GetString("RightPanelText2", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die &lt;p&gt;You can change the Live &amp; Alarm stream setting and Recording stream settings for the corresponding camera in the 
        ///    &lt;Strong&gt;Live &amp;amp; Alarm stream setting&lt;/Strong&gt; and &lt;Strong&gt;Recording stream settings&lt;/Strong&gt; columns &lt;/p&gt; ähnelt.
        /// </summary>
        public static string RightPanelText3 {
            get {
                return ResourceManager.GetString("RightPanelText3", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die &lt;p&gt;
        ///  By default, the logical name of each camera is used as name of the camera in the video system configuration.
        ///  You can set a different name, if you wish.
        ///&lt;/p&gt; ähnelt.
        /// </summary>
        public static string RightPanelText4 {
            get {
                return ResourceManager.GetString("RightPanelText4", resourceCulture);
            }
        }
    }
}
