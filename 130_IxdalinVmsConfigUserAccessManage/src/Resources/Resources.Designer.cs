namespace Ixdalin.Vms.Config.UserAccessManagement.Resources {
    // Strongly typed access to Resources.resx (the keys the part reads).
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Ixdalin.Vms.Config.UserAccessManagement.Resources.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AUTHENTICATION_MECHANISM_NEGOTIATE {
            get { return ResourceManager.GetString("AUTHENTICATION_MECHANISM_NEGOTIATE", resourceCulture); }
        }

        internal static string AUTHENTICATION_MECHANISM_SIMPLE {
            get { return ResourceManager.GetString("AUTHENTICATION_MECHANISM_SIMPLE", resourceCulture); }
        }

        internal static string AddAndEditCameraSequences {
            get { return ResourceManager.GetString("AddAndEditCameraSequences", resourceCulture); }
        }

        internal static string Alarms {
            get { return ResourceManager.GetString("Alarms", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Allegiant_24 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Allegiant_24", resourceCulture))); }
        }

        internal static string BypassAndUnbypassDevices {
            get { return ResourceManager.GetString("BypassAndUnbypassDevices", resourceCulture); }
        }

        internal static string COPY_USERGROUP_PERMISSIONS_TITLE_LOCAL {
            get { return ResourceManager.GetString("COPY_USERGROUP_PERMISSIONS_TITLE_LOCAL", resourceCulture); }
        }

        internal static string COPY_USERGROUP_PERMISSIONS_TITLE_MULTISITE {
            get { return ResourceManager.GetString("COPY_USERGROUP_PERMISSIONS_TITLE_MULTISITE", resourceCulture); }
        }

        internal static string COPY_USERGROUP_PERMISSIONS_TITLE_REMOTE {
            get { return ResourceManager.GetString("COPY_USERGROUP_PERMISSIONS_TITLE_REMOTE", resourceCulture); }
        }

        internal static string CallActivationManager {
            get { return ResourceManager.GetString("CallActivationManager", resourceCulture); }
        }

        internal static string CallExportImportConfiguration {
            get { return ResourceManager.GetString("CallExportImportConfiguration", resourceCulture); }
        }

        internal static string CallInitialDeviceScan {
            get { return ResourceManager.GetString("CallInitialDeviceScan", resourceCulture); }
        }

        internal static string CallProtectDevicesWithDefaultPassword {
            get { return ResourceManager.GetString("CallProtectDevicesWithDefaultPassword", resourceCulture); }
        }

        internal static string CallResourceConverter {
            get { return ResourceManager.GetString("CallResourceConverter", resourceCulture); }
        }

        internal static string CallRrasConfiguration {
            get { return ResourceManager.GetString("CallRrasConfiguration", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Camera_24 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Camera_24", resourceCulture))); }
        }

        internal static string CamerasAndRecording {
            get { return ResourceManager.GetString("CamerasAndRecording", resourceCulture); }
        }

        internal static string ChangeAlarmSettings {
            get { return ResourceManager.GetString("ChangeAlarmSettings", resourceCulture); }
        }

        internal static string ChangeCameraSettings {
            get { return ResourceManager.GetString("ChangeCameraSettings", resourceCulture); }
        }

        internal static string ChangeDeviceProperties {
            get { return ResourceManager.GetString("ChangeDeviceProperties", resourceCulture); }
        }

        internal static string ChangeEventSettings {
            get { return ResourceManager.GetString("ChangeEventSettings", resourceCulture); }
        }

        internal static string ChangeExistingElementsOnMaps {
            get { return ResourceManager.GetString("ChangeExistingElementsOnMaps", resourceCulture); }
        }

        internal static string ChangeGeneralAlarmSettings {
            get { return ResourceManager.GetString("ChangeGeneralAlarmSettings", resourceCulture); }
        }

        internal static string ChangeIpConfiguration {
            get { return ResourceManager.GetString("ChangeIpConfiguration", resourceCulture); }
        }

        internal static string ChangeLogicalTree {
            get { return ResourceManager.GetString("ChangeLogicalTree", resourceCulture); }
        }

        internal static string ChangeMinMaxRetentionTime {
            get { return ResourceManager.GetString("ChangeMinMaxRetentionTime", resourceCulture); }
        }

        internal static string ChangeRecordingQualitySettings {
            get { return ResourceManager.GetString("ChangeRecordingQualitySettings", resourceCulture); }
        }

        internal static string ChangeRecordingSchedules {
            get { return ResourceManager.GetString("ChangeRecordingSchedules", resourceCulture); }
        }

        internal static string ChangeRemoteAccessSettings {
            get { return ResourceManager.GetString("ChangeRemoteAccessSettings", resourceCulture); }
        }

        internal static string ChangeSnmpSettings {
            get { return ResourceManager.GetString("ChangeSnmpSettings", resourceCulture); }
        }

        internal static string ChangeSubjectGroups {
            get { return ResourceManager.GetString("ChangeSubjectGroups", resourceCulture); }
        }

        internal static string ChangeTaskSchedules {
            get { return ResourceManager.GetString("ChangeTaskSchedules", resourceCulture); }
        }

        internal static string Commands {
            get { return ResourceManager.GetString("Commands", resourceCulture); }
        }

        internal static System.Drawing.Bitmap ConfigPermissionsAlarms_40 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ConfigPermissionsAlarms_40", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap ConfigPermissionsCameraSettings_40 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ConfigPermissionsCameraSettings_40", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap ConfigPermissionsDeviceTree_40 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ConfigPermissionsDeviceTree_40", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap ConfigPermissionsEvents_40 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ConfigPermissionsEvents_40", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap ConfigPermissionsMainLogonPermissions_40 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ConfigPermissionsMainLogonPermissions_40", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap ConfigPermissionsMainUserGroups_40 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ConfigPermissionsMainUserGroups_40", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap ConfigPermissionsMapsStructure_40 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ConfigPermissionsMapsStructure_40", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap ConfigPermissionsMenu_24 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ConfigPermissionsMenu_24", resourceCulture))); }
        }

        internal static string ConfigPermissionsReports {
            get { return ResourceManager.GetString("ConfigPermissionsReports", resourceCulture); }
        }

        internal static System.Drawing.Bitmap ConfigPermissionsReports_24 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ConfigPermissionsReports_24", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap ConfigPermissionsScheduler_40 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ConfigPermissionsScheduler_40", resourceCulture))); }
        }

        internal static string ConfigureEnterpriseUsers {
            get { return ResourceManager.GetString("ConfigureEnterpriseUsers", resourceCulture); }
        }

        internal static string ConfigurePtzSettings {
            get { return ResourceManager.GetString("ConfigurePtzSettings", resourceCulture); }
        }

        internal static string ConfigureResourceManager {
            get { return ResourceManager.GetString("ConfigureResourceManager", resourceCulture); }
        }

        internal static string ConfigureScheduledRecordingSettings {
            get { return ResourceManager.GetString("ConfigureScheduledRecordingSettings", resourceCulture); }
        }

        internal static string ConfigureUserGroups {
            get { return ResourceManager.GetString("ConfigureUserGroups", resourceCulture); }
        }

        internal static string ConfigureUsers {
            get { return ResourceManager.GetString("ConfigureUsers", resourceCulture); }
        }

        internal static string DeviceTree {
            get { return ResourceManager.GetString("DeviceTree", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Dome_24 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Dome_24", resourceCulture))); }
        }

        internal static string Events {
            get { return ResourceManager.GetString("Events", resourceCulture); }
        }

        internal static string ExportDeviceInformationForOpc {
            get { return ResourceManager.GetString("ExportDeviceInformationForOpc", resourceCulture); }
        }

        internal static string ExportToCsvFile {
            get { return ResourceManager.GetString("ExportToCsvFile", resourceCulture); }
        }

        internal static string FILTERTEXTBOXNULLTEXT_SERVERACCESS {
            get { return ResourceManager.GetString("FILTERTEXTBOXNULLTEXT_SERVERACCESS", resourceCulture); }
        }

        internal static string KEY_CHANGED_SUCCESSFULLY {
            get { return ResourceManager.GetString("KEY_CHANGED_SUCCESSFULLY", resourceCulture); }
        }

        internal static string KEY_REMOVED {
            get { return ResourceManager.GetString("KEY_REMOVED", resourceCulture); }
        }

        internal static string LDAP_GROUP_TEST_NOT_SUCCESSFULL_MESSAGE {
            get { return ResourceManager.GetString("LDAP_GROUP_TEST_NOT_SUCCESSFULL_MESSAGE", resourceCulture); }
        }

        internal static string LDAP_GROUP_TEST_SUCCESSFULL_MESSAGE {
            get { return ResourceManager.GetString("LDAP_GROUP_TEST_SUCCESSFULL_MESSAGE", resourceCulture); }
        }

        internal static string LDAP_MESSAGE_FROM_LDAP_SERVER {
            get { return ResourceManager.GetString("LDAP_MESSAGE_FROM_LDAP_SERVER", resourceCulture); }
        }

        internal static string LDAP_PROXY_TEST_NOT_SUCCESSFULL_MESSAGE {
            get { return ResourceManager.GetString("LDAP_PROXY_TEST_NOT_SUCCESSFULL_MESSAGE", resourceCulture); }
        }

        internal static string LDAP_PROXY_TEST_SUCCESSFULL_MESSAGE {
            get { return ResourceManager.GetString("LDAP_PROXY_TEST_SUCCESSFULL_MESSAGE", resourceCulture); }
        }

        internal static string LDAP_USER_TEST_NOT_SUCCESSFULL_MESSAGE {
            get { return ResourceManager.GetString("LDAP_USER_TEST_NOT_SUCCESSFULL_MESSAGE", resourceCulture); }
        }

        internal static string LDAP_USER_TEST_SUCCESSFULL_MESSAGE {
            get { return ResourceManager.GetString("LDAP_USER_TEST_SUCCESSFULL_MESSAGE", resourceCulture); }
        }

        internal static string LdapUserGroupOrderTitle {
            get { return ResourceManager.GetString("LdapUserGroupOrderTitle", resourceCulture); }
        }

        internal static string LogonPermissions {
            get { return ResourceManager.GetString("LogonPermissions", resourceCulture); }
        }

        internal static string LogonToConfigClient {
            get { return ResourceManager.GetString("LogonToConfigClient", resourceCulture); }
        }

        internal static string MESSAGE_COPY_USERSETTINGS {
            get { return ResourceManager.GetString("MESSAGE_COPY_USERSETTINGS", resourceCulture); }
        }

        internal static string MESSAGE_KEY_NOT_MATCHING {
            get { return ResourceManager.GetString("MESSAGE_KEY_NOT_MATCHING", resourceCulture); }
        }

        internal static string MESSAGE_NO_GROUP_AVAILABLE {
            get { return ResourceManager.GetString("MESSAGE_NO_GROUP_AVAILABLE", resourceCulture); }
        }

        internal static string MESSAGE_SERVERACCESS_ONLY_WITH_VALID_DATA {
            get { return ResourceManager.GetString("MESSAGE_SERVERACCESS_ONLY_WITH_VALID_DATA", resourceCulture); }
        }

        internal static string MESSAGE_SETTINGS_COPIED {
            get { return ResourceManager.GetString("MESSAGE_SETTINGS_COPIED", resourceCulture); }
        }

        internal static string MapsAndStructure {
            get { return ResourceManager.GetString("MapsAndStructure", resourceCulture); }
        }

        internal static string NEW_DUALAUTHORIZATIONGROUP_LOCAL_DIALOGBOXTITLE {
            get { return ResourceManager.GetString("NEW_DUALAUTHORIZATIONGROUP_LOCAL_DIALOGBOXTITLE", resourceCulture); }
        }

        internal static string NEW_DUALAUTHORIZATIONGROUP_LOCAL_GROUPBOXTITLE {
            get { return ResourceManager.GetString("NEW_DUALAUTHORIZATIONGROUP_LOCAL_GROUPBOXTITLE", resourceCulture); }
        }

        internal static string NEW_DUALAUTHORIZATIONGROUP_MULTISITE_DIALOGBOXTITLE {
            get { return ResourceManager.GetString("NEW_DUALAUTHORIZATIONGROUP_MULTISITE_DIALOGBOXTITLE", resourceCulture); }
        }

        internal static string NEW_DUALAUTHORIZATIONGROUP_MULTISITE_GROUPBOXTITLE {
            get { return ResourceManager.GetString("NEW_DUALAUTHORIZATIONGROUP_MULTISITE_GROUPBOXTITLE", resourceCulture); }
        }

        internal static string NEW_USERGROUP_LOCAL_DIALOGBOXTITLE {
            get { return ResourceManager.GetString("NEW_USERGROUP_LOCAL_DIALOGBOXTITLE", resourceCulture); }
        }

        internal static string NEW_USERGROUP_LOCAL_GROUPBOXTITLE {
            get { return ResourceManager.GetString("NEW_USERGROUP_LOCAL_GROUPBOXTITLE", resourceCulture); }
        }

        internal static string NEW_USERGROUP_MULTISITE_DIALOGBOXTITLE {
            get { return ResourceManager.GetString("NEW_USERGROUP_MULTISITE_DIALOGBOXTITLE", resourceCulture); }
        }

        internal static string NEW_USERGROUP_MULTISITE_GROUPBOXTITLE {
            get { return ResourceManager.GetString("NEW_USERGROUP_MULTISITE_GROUPBOXTITLE", resourceCulture); }
        }

        internal static string NEW_USERGROUP_REMOTE_CONFIRMKEYLABEL_TEXT {
            get { return ResourceManager.GetString("NEW_USERGROUP_REMOTE_CONFIRMKEYLABEL_TEXT", resourceCulture); }
        }

        internal static string NEW_USERGROUP_REMOTE_DIALOGBOXTITLE {
            get { return ResourceManager.GetString("NEW_USERGROUP_REMOTE_DIALOGBOXTITLE", resourceCulture); }
        }

        internal static string NEW_USERGROUP_REMOTE_GROUPBOXTITLE {
            get { return ResourceManager.GetString("NEW_USERGROUP_REMOTE_GROUPBOXTITLE", resourceCulture); }
        }

        internal static string NEW_USERGROUP_REMOTE_KEYLABEL_TEXT {
            get { return ResourceManager.GetString("NEW_USERGROUP_REMOTE_KEYLABEL_TEXT", resourceCulture); }
        }

        internal static string NEW_USERGROUP_REMOTE_MINKEYLENGTHCHECKBOX_TEXT {
            get { return ResourceManager.GetString("NEW_USERGROUP_REMOTE_MINKEYLENGTHCHECKBOX_TEXT", resourceCulture); }
        }

        internal static string NEW_USERGROUP_REMOTE_STRONGKEYPOLICYCHECKBOX_TEXT {
            get { return ResourceManager.GetString("NEW_USERGROUP_REMOTE_STRONGKEYPOLICYCHECKBOX_TEXT", resourceCulture); }
        }

        internal static string NvrOnly {
            get { return ResourceManager.GetString("NvrOnly", resourceCulture); }
        }

        internal static string PROMPT_SELECT_GROUP {
            get { return ResourceManager.GetString("PROMPT_SELECT_GROUP", resourceCulture); }
        }

        internal static string PTZBLOCKINGINFO_TIMEOUT {
            get { return ResourceManager.GetString("PTZBLOCKINGINFO_TIMEOUT", resourceCulture); }
        }

        internal static string PTZBLOCKINGINFO_TIMEOUT_GROUP {
            get { return ResourceManager.GetString("PTZBLOCKINGINFO_TIMEOUT_GROUP", resourceCulture); }
        }

        internal static System.Drawing.Bitmap PermissionsPlaybackMode_24 {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("PermissionsPlaybackMode_24", resourceCulture))); }
        }

        internal static string PriorityAutomaticPopup {
            get { return ResourceManager.GetString("PriorityAutomaticPopup", resourceCulture); }
        }

        internal static string PriorityControlPriorities {
            get { return ResourceManager.GetString("PriorityControlPriorities", resourceCulture); }
        }

        internal static string PriorityForAcquiringAllegiant {
            get { return ResourceManager.GetString("PriorityForAcquiringAllegiant", resourceCulture); }
        }

        internal static string PriorityForAcquiringPlaybackMode {
            get { return ResourceManager.GetString("PriorityForAcquiringPlaybackMode", resourceCulture); }
        }

        internal static string PriorityForAcquiringPtz {
            get { return ResourceManager.GetString("PriorityForAcquiringPtz", resourceCulture); }
        }

        internal static string PriorityLiveMode {
            get { return ResourceManager.GetString("PriorityLiveMode", resourceCulture); }
        }

        internal static string PriorityTimeOutInMin {
            get { return ResourceManager.GetString("PriorityTimeOutInMin", resourceCulture); }
        }

        internal static string PriorityTimeoutForExplizit {
            get { return ResourceManager.GetString("PriorityTimeoutForExplizit", resourceCulture); }
        }

        internal static string REMOTEUSERGROUP_ENTERPRISE_ACCOUNT_KEY {
            get { return ResourceManager.GetString("REMOTEUSERGROUP_ENTERPRISE_ACCOUNT_KEY", resourceCulture); }
        }

        internal static string REMOTEUSERGROUP_KEY_NOT_SET_INFORMATION {
            get { return ResourceManager.GetString("REMOTEUSERGROUP_KEY_NOT_SET_INFORMATION", resourceCulture); }
        }

        internal static string REMOTEUSERGROUP_KEY_SET_INFORMATION {
            get { return ResourceManager.GetString("REMOTEUSERGROUP_KEY_SET_INFORMATION", resourceCulture); }
        }

        internal static string RemoteAccessControl_checkBoxEnforceKeyComplexity_Text {
            get { return ResourceManager.GetString("RemoteAccessControl_checkBoxEnforceKeyComplexity_Text", resourceCulture); }
        }

        internal static string RemoteAccessControl_checkBoxMinKeyLength_Text {
            get { return ResourceManager.GetString("RemoteAccessControl_checkBoxMinKeyLength_Text", resourceCulture); }
        }

        internal static string RemoteAccessControl_confirmKeyLabel_Text {
            get { return ResourceManager.GetString("RemoteAccessControl_confirmKeyLabel_Text", resourceCulture); }
        }

        internal static string RemoteAccessControl_generalInformationLabel_Text {
            get { return ResourceManager.GetString("RemoteAccessControl_generalInformationLabel_Text", resourceCulture); }
        }

        internal static string RemoteAccessControl_keyGroupBox_Text {
            get { return ResourceManager.GetString("RemoteAccessControl_keyGroupBox_Text", resourceCulture); }
        }

        internal static string RemoteAccessControl_keyLabel_Text {
            get { return ResourceManager.GetString("RemoteAccessControl_keyLabel_Text", resourceCulture); }
        }

        internal static string Reports {
            get { return ResourceManager.GetString("Reports", resourceCulture); }
        }

        internal static string Schedules {
            get { return ResourceManager.GetString("Schedules", resourceCulture); }
        }

        internal static string ServerAccesssControl_generalInformationLabel_Text {
            get { return ResourceManager.GetString("ServerAccesssControl_generalInformationLabel_Text", resourceCulture); }
        }

        internal static string ShowLicenseManager {
            get { return ResourceManager.GetString("ShowLicenseManager", resourceCulture); }
        }

        internal static string ShowOptions {
            get { return ResourceManager.GetString("ShowOptions", resourceCulture); }
        }

        internal static string ShowScriptEditor {
            get { return ResourceManager.GetString("ShowScriptEditor", resourceCulture); }
        }

        internal static string ShowVcaTab {
            get { return ResourceManager.GetString("ShowVcaTab", resourceCulture); }
        }

        internal static string ShowVrmMonitor {
            get { return ResourceManager.GetString("ShowVrmMonitor", resourceCulture); }
        }

        internal static string ShowWebBrowser {
            get { return ResourceManager.GetString("ShowWebBrowser", resourceCulture); }
        }

        internal static string UnassignedDecoderChannels {
            get { return ResourceManager.GetString("UnassignedDecoderChannels", resourceCulture); }
        }

        internal static string UserGroups {
            get { return ResourceManager.GetString("UserGroups", resourceCulture); }
        }

        internal static string USERGROUP_NAME_NOT_UNIQUE {
            get { return ResourceManager.GetString("USERGROUP_NAME_NOT_UNIQUE", resourceCulture); }
        }
    }
}
