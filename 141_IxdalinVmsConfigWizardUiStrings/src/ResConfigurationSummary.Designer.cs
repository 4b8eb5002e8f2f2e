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
    public class ResConfigurationSummary {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResConfigurationSummary() {
        }
        
        /// <summary>
        ///    Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ixdalin.Vms.ConfigWizard.UiStrings.ResConfigurationSummary", typeof(ResConfigurationSummary).Assembly);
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
        ///    Sucht eine lokalisierte Zeichenfolge, die ADAM storage ähnelt.
        /// </summary>
        public static string AdamRecorderTypeName {
            get {
                return ResourceManager.GetString("AdamRecorderTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die ADAM storage ähnelt.
        /// </summary>
        public static string AdamSummary {
            get {
                return ResourceManager.GetString("AdamSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Allegiant&lt;sup&gt;&lt;span class=&quot;ixdalin-reg-symb&quot;&gt;&amp;reg;&lt;/span&gt;&lt;/sup&gt; system ähnelt.
        /// </summary>
        public static string AllegiantRecorderTypeName {
            get {
                return ResourceManager.GetString("AllegiantRecorderTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Allegiant&lt;sup&gt;&lt;span class=&quot;ixdalin-reg-symb&quot;&gt;&amp;reg;&lt;/span&gt;&lt;/sup&gt; system ähnelt.
        /// </summary>
        public static string AllegiantSummary {
            get {
                return ResourceManager.GetString("AllegiantSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Analog Monitor ähnelt.
        /// </summary>
        public static string AnalogMonitorGroupSummary {
            get {
                return ResourceManager.GetString("AnalogMonitorGroupSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Analog Monitor Group ähnelt.
        /// </summary>
        public static string AnalogMonitorGroupTypeName {
            get {
                return ResourceManager.GetString("AnalogMonitorGroupTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die ATM/POS storage ähnelt.
        /// </summary>
        public static string AtmRecorderTypeName {
            get {
                return ResourceManager.GetString("AtmRecorderTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die ATM/POS storage ähnelt.
        /// </summary>
        public static string AtmSummary {
            get {
                return ResourceManager.GetString("AtmSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Decoder ähnelt.
        /// </summary>
        public static string DecoderSummary {
            get {
                return ResourceManager.GetString("DecoderSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Decoder ähnelt.
        /// </summary>
        public static string DecoderTypeName {
            get {
                return ResourceManager.GetString("DecoderTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Devices ähnelt.
        /// </summary>
        public static string DevicesTableName {
            get {
                return ResourceManager.GetString("DevicesTableName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Dial-Up connection ähnelt.
        /// </summary>
        public static string DialupTypeName {
            get {
                return ResourceManager.GetString("DialupTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Dial-Up connection ähnelt.
        /// </summary>
        public static string DialUpSummary {
            get {
                return ResourceManager.GetString("DialUpSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die DiBos 7/8 system ähnelt.
        /// </summary>
        public static string DibosRecorderTypeName {
            get {
                return ResourceManager.GetString("DibosRecorderTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die DVR ähnelt.
        /// </summary>
        public static string DvrServerSummary {
            get {
                return ResourceManager.GetString("DvrServerSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Encoder ähnelt.
        /// </summary>
        public static string EncoderSummary {
            get {
                return ResourceManager.GetString("EncoderSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Divar Hybrid / Recorders ähnelt.
        /// </summary>
        public static string ESeriesStoragesTypeName {
            get {
                return ResourceManager.GetString("ESeriesStoragesTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die E-Series iSCSI storage ähnelt.
        /// </summary>
        public static string EseriesStorageSummary {
            get {
                return ResourceManager.GetString("EseriesStorageSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Failover NVR ähnelt.
        /// </summary>
        public static string FailoverNvrSummary {
            get {
                return ResourceManager.GetString("FailoverNvrSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Failover NVR ähnelt.
        /// </summary>
        public static string FailoverNvrTypeName {
            get {
                return ResourceManager.GetString("FailoverNvrTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Fixed port ähnelt.
        /// </summary>
        public static string FixedPort {
            get {
                return ResourceManager.GetString("FixedPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Device type ähnelt.
        /// </summary>
        public static string GridHeaderDeviceType {
            get {
                return ResourceManager.GetString("GridHeaderDeviceType", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Fixed ähnelt.
        /// </summary>
        public static string GridHeaderFixed {
            get {
                return ResourceManager.GetString("GridHeaderFixed", resourceCulture);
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
        ///    Sucht eine lokalisierte Zeichenfolge, die Private port ähnelt.
        /// </summary>
        public static string GridHeaderPrivatePort {
            get {
                return ResourceManager.GetString("GridHeaderPrivatePort", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Public port ähnelt.
        /// </summary>
        public static string GridHeaderPublicPort {
            get {
                return ResourceManager.GetString("GridHeaderPublicPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Recorder ähnelt.
        /// </summary>
        public static string GridHeaderRecorder {
            get {
                return ResourceManager.GetString("GridHeaderRecorder", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Recording profile used in ähnelt.
        /// </summary>
        public static string GridHeaderRecordingProfile {
            get {
                return ResourceManager.GetString("GridHeaderRecordingProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die GSM connection ähnelt.
        /// </summary>
        public static string GsmSummary {
            get {
                return ResourceManager.GetString("GsmSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die GSM connection ähnelt.
        /// </summary>
        public static string GsmTypeName {
            get {
                return ResourceManager.GetString("GsmTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Internal network address ähnelt.
        /// </summary>
        public static string InternalNetworkAddress {
            get {
                return ResourceManager.GetString("InternalNetworkAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Digital keyboard ähnelt.
        /// </summary>
        public static string KeyboardSummary {
            get {
                return ResourceManager.GetString("KeyboardSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Live-only CPP4 based encoders ähnelt.
        /// </summary>
        public static string LiveOnlyRecorderTypeName {
            get {
                return ResourceManager.GetString("LiveOnlyRecorderTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die iSCSI storage ähnelt.
        /// </summary>
        public static string LocalStorageRecorderTypeName {
            get {
                return ResourceManager.GetString("LocalStorageRecorderTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Mobile Video Service ähnelt.
        /// </summary>
        public static string MobileVideoServiceSummary {
            get {
                return ResourceManager.GetString("MobileVideoServiceSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Mobile Video Service ähnelt.
        /// </summary>
        public static string MobileVideoServiceTypeName {
            get {
                return ResourceManager.GetString("MobileVideoServiceTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Monitor Wall ähnelt.
        /// </summary>
        public static string MonitorWallTypeName {
            get {
                return ResourceManager.GetString("MonitorWallTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Non-fixed port ähnelt.
        /// </summary>
        public static string NonfixedPort {
            get {
                return ResourceManager.GetString("NonfixedPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die NVR iSCSI storage ähnelt.
        /// </summary>
        public static string NvrRecorderTypeName {
            get {
                return ResourceManager.GetString("NvrRecorderTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die NVR iSCSI storage ähnelt.
        /// </summary>
        public static string NvrSummary {
            get {
                return ResourceManager.GetString("NvrSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die ONVIF encoder ähnelt.
        /// </summary>
        public static string OnvifEncoderTypeName {
            get {
                return ResourceManager.GetString("OnvifEncoderTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Port mapping for potentially external devices enabled ähnelt.
        /// </summary>
        public static string PortMappingEnabled {
            get {
                return ResourceManager.GetString("PortMappingEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Port mapping ähnelt.
        /// </summary>
        public static string PortMappingTableName {
            get {
                return ResourceManager.GetString("PortMappingTableName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Storing ATM/POS data ähnelt.
        /// </summary>
        public static string PosBridgeSummary {
            get {
                return ResourceManager.GetString("PosBridgeSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Storing ATM/POS data ähnelt.
        /// </summary>
        public static string PosBridgeTypeName {
            get {
                return ResourceManager.GetString("PosBridgeTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Recording profile configured for DiBos source: ähnelt.
        /// </summary>
        public static string RecordingProfileConfiguredAtDibosDevice {
            get {
                return ResourceManager.GetString("RecordingProfileConfiguredAtDibosDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Recording profile configured for DIVAR/GARTEVO source: ähnelt.
        /// </summary>
        public static string RecordingProfileConfiguredAtDivarDevice {
            get {
                return ResourceManager.GetString("RecordingProfileConfiguredAtDivarDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Recording profile configured for Video source: ähnelt.
        /// </summary>
        public static string RecordingProfileConfiguredAtNvrDevice {
            get {
                return ResourceManager.GetString("RecordingProfileConfiguredAtNvrDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Different profiles for different devices ähnelt.
        /// </summary>
        public static string RecordingProfileNonuniform {
            get {
                return ResourceManager.GetString("RecordingProfileNonuniform", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Recording profiles ähnelt.
        /// </summary>
        public static string RecordingProfilesSummary {
            get {
                return ResourceManager.GetString("RecordingProfilesSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Recording profile ähnelt.
        /// </summary>
        public static string RecordingProfileSummary {
            get {
                return ResourceManager.GetString("RecordingProfileSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Redundant NVR ähnelt.
        /// </summary>
        public static string RedundantNvrSummary {
            get {
                return ResourceManager.GetString("RedundantNvrSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Redundant NVR ähnelt.
        /// </summary>
        public static string RedundantNvrTypeName {
            get {
                return ResourceManager.GetString("RedundantNvrTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die SMTP server ähnelt.
        /// </summary>
        public static string SmtpSummary {
            get {
                return ResourceManager.GetString("SmtpSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die SMTP server ähnelt.
        /// </summary>
        public static string SmtpTypeName {
            get {
                return ResourceManager.GetString("SmtpTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Additional storage ähnelt.
        /// </summary>
        public static string StorageTypeName {
            get {
                return ResourceManager.GetString("StorageTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Streaming gateway ähnelt.
        /// </summary>
        public static string StreamingGatewaySummary {
            get {
                return ResourceManager.GetString("StreamingGatewaySummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Streaming gateway ähnelt.
        /// </summary>
        public static string StreamingGatewayTypeName {
            get {
                return ResourceManager.GetString("StreamingGatewayTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Dual authorization groups ähnelt.
        /// </summary>
        public static string UserGroupSummary {
            get {
                return ResourceManager.GetString("UserGroupSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die VIDOS NVR ähnelt.
        /// </summary>
        public static string VidosNvrSummary {
            get {
                return ResourceManager.GetString("VidosNvrSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die VIDOS NVR ähnelt.
        /// </summary>
        public static string VidosNvrTypeName {
            get {
                return ResourceManager.GetString("VidosNvrTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Virtual input ähnelt.
        /// </summary>
        public static string VirtualInputSummary {
            get {
                return ResourceManager.GetString("VirtualInputSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Virtual input ähnelt.
        /// </summary>
        public static string VirtualInputTypeName {
            get {
                return ResourceManager.GetString("VirtualInputTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Video Recording Manager (VRM) ähnelt.
        /// </summary>
        public static string VrmRecorderTypeName {
            get {
                return ResourceManager.GetString("VrmRecorderTypeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Video Recording Manager (VRM) ähnelt.
        /// </summary>
        public static string VrmStorageSummary {
            get {
                return ResourceManager.GetString("VrmStorageSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Video Recording Manager (VRM) ähnelt.
        /// </summary>
        public static string VrmSummary {
            get {
                return ResourceManager.GetString("VrmSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Management Client ähnelt.
        /// </summary>
        public static string WorkstationSummary {
            get {
                return ResourceManager.GetString("WorkstationSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///    Sucht eine lokalisierte Zeichenfolge, die Management Client ähnelt.
        /// </summary>
        public static string WorkstationTypeName {
            get {
                return ResourceManager.GetString("WorkstationTypeName", resourceCulture);
            }
        }
    }
}
