/*
 * Presents a user group's configuration permission flags as bool properties over one
 * ConfigPermissionsDirectiveObject. Every flag except CallRrasConfiguration forwards both get and
 * set to the directive, so nothing is copied and a value set here is read back from the directive
 * at once. UserGroupDAO builds this DTO once per group, so all callers share the same view. Only
 * CallRrasConfiguration lives in the DTO's own auto-property, so its value goes away when the DAO
 * provider's Invalidate drops the DTO.
 */
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer
{
    /// <summary>
    /// A user group's config permissions, read and written by property name (PermissionDtoNode);
    /// each flag reads and writes the group's ConfigPermissionsDirectiveObject, so the broker's
    /// transaction saves it.
    /// </summary>
    internal class ConfigPermissionsDirectiveDto : BaseDataTransferObject
    {
        /// <summary>
        /// Assigned once in the constructor and never replaced, so all flags of one DTO target the
        /// same object. A null directive makes each forwarding property throw
        /// NullReferenceException when it is first used.
        /// </summary>
        private readonly ConfigPermissionsDirectiveObject directive;

        /// <summary>
        /// Keeps the reference as given and reads no values here, so each flag reflects the
        /// directive's state at the time it is read, not at construction.
        /// </summary>
        internal ConfigPermissionsDirectiveDto(ConfigPermissionsDirectiveObject directive)
        {
            this.directive = directive;
        }

        /// <summary>Obsolete flag the directive keeps internal; held here only.</summary>
        public bool CallRrasConfiguration { get; set; }

        /// <summary>
        /// Forwarding pattern shared by every flag below: this DTO adds no validation, defaulting
        /// or change notification and links no flag to another. For example, setting ConfigureUsers
        /// leaves ConfigureUserGroups as the directive holds it.
        /// </summary>
        public bool LogonToConfigClient { get { return directive.LogonToConfigClient; } set { directive.LogonToConfigClient = value; } }

        public bool ChangeDeviceProperties { get { return directive.ChangeDeviceProperties; } set { directive.ChangeDeviceProperties = value; } }

        public bool ShowVcaTab { get { return directive.ShowVcaTab; } set { directive.ShowVcaTab = value; } }

        public bool ShowWebBrowser { get { return directive.ShowWebBrowser; } set { directive.ShowWebBrowser = value; } }

        public bool ShowVrmMonitor { get { return directive.ShowVrmMonitor; } set { directive.ShowVrmMonitor = value; } }

        public bool ChangeSubjectGroups { get { return directive.ChangeSubjectGroups; } set { directive.ChangeSubjectGroups = value; } }

        public bool BypassAndUnbypassDevices { get { return directive.BypassAndUnbypassDevices; } set { directive.BypassAndUnbypassDevices = value; } }

        public bool ChangeLogicalTree { get { return directive.ChangeLogicalTree; } set { directive.ChangeLogicalTree = value; } }

        public bool ChangeExistingElementsOnMaps { get { return directive.ChangeExistingElementsOnMaps; } set { directive.ChangeExistingElementsOnMaps = value; } }

        public bool AddAndEditCameraSequences { get { return directive.AddAndEditCameraSequences; } set { directive.AddAndEditCameraSequences = value; } }

        public bool ChangeRecordingSchedules { get { return directive.ChangeRecordingSchedules; } set { directive.ChangeRecordingSchedules = value; } }

        public bool ChangeTaskSchedules { get { return directive.ChangeTaskSchedules; } set { directive.ChangeTaskSchedules = value; } }

        public bool ChangeCameraSettings { get { return directive.ChangeCameraSettings; } set { directive.ChangeCameraSettings = value; } }

        public bool ChangeMinMaxRetentionTime { get { return directive.ChangeMinMaxRetentionTime; } set { directive.ChangeMinMaxRetentionTime = value; } }

        public bool ChangeRecordingQualitySettings { get { return directive.ChangeRecordingQualitySettings; } set { directive.ChangeRecordingQualitySettings = value; } }

        public bool ConfigureScheduledRecordingSettings { get { return directive.ConfigureScheduledRecordingSettings; } set { directive.ConfigureScheduledRecordingSettings = value; } }

        public bool ConfigurePtzSettings { get { return directive.ConfigurePtzSettings; } set { directive.ConfigurePtzSettings = value; } }

        public bool ChangeEventSettings { get { return directive.ChangeEventSettings; } set { directive.ChangeEventSettings = value; } }

        public bool ChangeAlarmSettings { get { return directive.ChangeAlarmSettings; } set { directive.ChangeAlarmSettings = value; } }

        public bool ChangeGeneralAlarmSettings { get { return directive.ChangeGeneralAlarmSettings; } set { directive.ChangeGeneralAlarmSettings = value; } }

        public bool ConfigureResourceManager { get { return directive.ConfigureResourceManager; } set { directive.ConfigureResourceManager = value; } }

        public bool ConfigureUserGroups { get { return directive.ConfigureUserGroups; } set { directive.ConfigureUserGroups = value; } }

        public bool ConfigureUsers { get { return directive.ConfigureUsers; } set { directive.ConfigureUsers = value; } }

        public bool ConfigureEnterpriseUsers { get { return directive.ConfigureEnterpriseUsers; } set { directive.ConfigureEnterpriseUsers = value; } }

        public bool CallActivationManager { get { return directive.CallActivationManager; } set { directive.CallActivationManager = value; } }

        public bool CallExportImportConfiguration { get { return directive.CallExportImportConfiguration; } set { directive.CallExportImportConfiguration = value; } }

        public bool ExportDeviceInformationForOpc { get { return directive.ExportDeviceInformationForOpc; } set { directive.ExportDeviceInformationForOpc = value; } }

        public bool CallInitialDeviceScan { get { return directive.CallInitialDeviceScan; } set { directive.CallInitialDeviceScan = value; } }

        public bool CallProtectDevicesWithDefaultPassword { get { return directive.CallProtectDevicesWithDefaultPassword; } set { directive.CallProtectDevicesWithDefaultPassword = value; } }

        public bool ChangeIpConfiguration { get { return directive.ChangeIpConfiguration; } set { directive.ChangeIpConfiguration = value; } }

        public bool ShowScriptEditor { get { return directive.ShowScriptEditor; } set { directive.ShowScriptEditor = value; } }

        public bool CallResourceConverter { get { return directive.CallResourceConverter; } set { directive.CallResourceConverter = value; } }

        public bool ShowLicenseManager { get { return directive.ShowLicenseManager; } set { directive.ShowLicenseManager = value; } }

        public bool ChangeSnmpSettings { get { return directive.ChangeSnmpSettings; } set { directive.ChangeSnmpSettings = value; } }

        public bool ShowOptions { get { return directive.ShowOptions; } set { directive.ShowOptions = value; } }

        public bool ChangeRemoteAccessSettings { get { return directive.ChangeRemoteAccessSettings; } set { directive.ChangeRemoteAccessSettings = value; } }

        public bool ConfigPermissionsReports { get { return directive.ConfigPermissionsReports; } set { directive.ConfigPermissionsReports = value; } }

        public bool ExportToCsvFile { get { return directive.ExportToCsvFile; } set { directive.ExportToCsvFile = value; } }

        /// <summary>
        /// Delegates to the directive, so the text shown for this DTO is whatever the repository
        /// object reports.
        /// </summary>
        public override string ToString()
        {
            return directive.ToString();
        }
    }
}
