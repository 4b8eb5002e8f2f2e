/*
 * Maps each config permission to a permission node. Every property calls the factory with a key
 * string spelled exactly like the property name, plus its localized display text from Resources.
 * Nothing is cached, so each read asks the factory again and two reads of the same property give
 * separate results. Callers that compare or keep nodes should read a property once. Which node
 * type comes back, and how keys are handled, is up to the injected factory.
 */
using Ixdalin.Vms.Config.UserAccessManagement.Permissions;

namespace Ixdalin.Vms.Config.UserAccessManagement.ConfigPermissions
{
    /// <summary>
    /// Hands out one permission node per config permission flag, named by its text in Resources;
    /// each property makes a new node.
    /// </summary>
    internal class ConfigPermissionDtoNodeProvider
    {
        /// <summary>
        /// Set once in the constructor and used by every property, so a null factory makes every
        /// read throw.
        /// </summary>
        private readonly PermissionDtoNodeFactory factory;

        internal ConfigPermissionDtoNodeProvider(PermissionDtoNodeFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The key is a plain string that the compiler does not check against the property or the
        /// resource name, so renaming one of the three without the others breaks the pairing.
        /// </summary>
        internal PermissionDtoNode LogonToConfigClient { get { return factory.Create("LogonToConfigClient", Resources.Resources.LogonToConfigClient); } }

        internal PermissionDtoNode ChangeDeviceProperties { get { return factory.Create("ChangeDeviceProperties", Resources.Resources.ChangeDeviceProperties); } }

        internal PermissionDtoNode ShowVcaTab { get { return factory.Create("ShowVcaTab", Resources.Resources.ShowVcaTab); } }

        internal PermissionDtoNode ShowWebBrowser { get { return factory.Create("ShowWebBrowser", Resources.Resources.ShowWebBrowser); } }

        internal PermissionDtoNode ShowVrmMonitor { get { return factory.Create("ShowVrmMonitor", Resources.Resources.ShowVrmMonitor); } }

        internal PermissionDtoNode ChangeSubjectGroups { get { return factory.Create("ChangeSubjectGroups", Resources.Resources.ChangeSubjectGroups); } }

        internal PermissionDtoNode BypassAndUnbypassDevices { get { return factory.Create("BypassAndUnbypassDevices", Resources.Resources.BypassAndUnbypassDevices); } }

        internal PermissionDtoNode ChangeLogicalTree { get { return factory.Create("ChangeLogicalTree", Resources.Resources.ChangeLogicalTree); } }

        internal PermissionDtoNode ChangeExistingElementsOnMaps { get { return factory.Create("ChangeExistingElementsOnMaps", Resources.Resources.ChangeExistingElementsOnMaps); } }

        internal PermissionDtoNode AddAndEditCameraSequences { get { return factory.Create("AddAndEditCameraSequences", Resources.Resources.AddAndEditCameraSequences); } }

        /// <summary>
        /// Recording schedules and task schedules are separate keys, so each can be granted on its
        /// own.
        /// </summary>
        internal PermissionDtoNode ChangeRecordingSchedules { get { return factory.Create("ChangeRecordingSchedules", Resources.Resources.ChangeRecordingSchedules); } }

        internal PermissionDtoNode ChangeTaskSchedules { get { return factory.Create("ChangeTaskSchedules", Resources.Resources.ChangeTaskSchedules); } }

        internal PermissionDtoNode ChangeCameraSettings { get { return factory.Create("ChangeCameraSettings", Resources.Resources.ChangeCameraSettings); } }

        internal PermissionDtoNode ChangeMinMaxRetentionTime { get { return factory.Create("ChangeMinMaxRetentionTime", Resources.Resources.ChangeMinMaxRetentionTime); } }

        internal PermissionDtoNode ChangeRecordingQualitySettings { get { return factory.Create("ChangeRecordingQualitySettings", Resources.Resources.ChangeRecordingQualitySettings); } }

        internal PermissionDtoNode ConfigureScheduledRecordingSettings { get { return factory.Create("ConfigureScheduledRecordingSettings", Resources.Resources.ConfigureScheduledRecordingSettings); } }

        internal PermissionDtoNode ConfigurePtzSettings { get { return factory.Create("ConfigurePtzSettings", Resources.Resources.ConfigurePtzSettings); } }

        internal PermissionDtoNode ChangeEventSettings { get { return factory.Create("ChangeEventSettings", Resources.Resources.ChangeEventSettings); } }

        internal PermissionDtoNode ChangeAlarmSettings { get { return factory.Create("ChangeAlarmSettings", Resources.Resources.ChangeAlarmSettings); } }

        internal PermissionDtoNode ChangeGeneralAlarmSettings { get { return factory.Create("ChangeGeneralAlarmSettings", Resources.Resources.ChangeGeneralAlarmSettings); } }

        internal PermissionDtoNode ConfigureResourceManager { get { return factory.Create("ConfigureResourceManager", Resources.Resources.ConfigureResourceManager); } }

        internal PermissionDtoNode ConfigureUserGroups { get { return factory.Create("ConfigureUserGroups", Resources.Resources.ConfigureUserGroups); } }

        internal PermissionDtoNode ConfigureUsers { get { return factory.Create("ConfigureUsers", Resources.Resources.ConfigureUsers); } }

        internal PermissionDtoNode ConfigureEnterpriseUsers { get { return factory.Create("ConfigureEnterpriseUsers", Resources.Resources.ConfigureEnterpriseUsers); } }

        internal PermissionDtoNode CallActivationManager { get { return factory.Create("CallActivationManager", Resources.Resources.CallActivationManager); } }

        internal PermissionDtoNode CallExportImportConfiguration { get { return factory.Create("CallExportImportConfiguration", Resources.Resources.CallExportImportConfiguration); } }

        internal PermissionDtoNode ExportDeviceInformationForOpc { get { return factory.Create("ExportDeviceInformationForOpc", Resources.Resources.ExportDeviceInformationForOpc); } }

        internal PermissionDtoNode CallInitialDeviceScan { get { return factory.Create("CallInitialDeviceScan", Resources.Resources.CallInitialDeviceScan); } }

        internal PermissionDtoNode CallProtectDevicesWithDefaultPassword { get { return factory.Create("CallProtectDevicesWithDefaultPassword", Resources.Resources.CallProtectDevicesWithDefaultPassword); } }

        internal PermissionDtoNode ChangeIpConfiguration { get { return factory.Create("ChangeIpConfiguration", Resources.Resources.ChangeIpConfiguration); } }

        internal PermissionDtoNode ShowScriptEditor { get { return factory.Create("ShowScriptEditor", Resources.Resources.ShowScriptEditor); } }

        internal PermissionDtoNode CallResourceConverter { get { return factory.Create("CallResourceConverter", Resources.Resources.CallResourceConverter); } }

        internal PermissionDtoNode CallRrasConfiguration { get { return factory.Create("CallRrasConfiguration", Resources.Resources.CallRrasConfiguration); } }

        internal PermissionDtoNode ShowLicenseManager { get { return factory.Create("ShowLicenseManager", Resources.Resources.ShowLicenseManager); } }

        internal PermissionDtoNode ChangeSnmpSettings { get { return factory.Create("ChangeSnmpSettings", Resources.Resources.ChangeSnmpSettings); } }

        internal PermissionDtoNode ShowOptions { get { return factory.Create("ShowOptions", Resources.Resources.ShowOptions); } }

        internal PermissionDtoNode ChangeRemoteAccessSettings { get { return factory.Create("ChangeRemoteAccessSettings", Resources.Resources.ChangeRemoteAccessSettings); } }

        internal PermissionDtoNode ConfigPermissionsReports { get { return factory.Create("ConfigPermissionsReports", Resources.Resources.ConfigPermissionsReports); } }

        /// <summary>
        /// A new permission needs a new property here with a matching key string and a matching
        /// resource entry.
        /// </summary>
        internal PermissionDtoNode ExportToCsvFile { get { return factory.Create("ExportToCsvFile", Resources.Resources.ExportToCsvFile); } }
    }
}
