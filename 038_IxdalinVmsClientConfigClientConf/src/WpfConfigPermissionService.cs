/*
 * Answers whether the current user may use a configuration area named by a string, for WPF views.
 * The name is checked against trivial cases first; then the user's permissions directive is
 * fetched through CurrentUserPermissionProvider, and one or two of its capability flags are chosen
 * by area. The internal constructor stores itself in the static Instance, which callers use
 * instead of the instances the container creates. The public constructor leaves the provider
 * unset.
 */
using Ixdalin.Frontend.Framework.Wpf.Behaviors;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using System;
namespace Ixdalin.Vms.Client.ConfigClient.ConfigPermissions.Imp
{
    public class WpfConfigPermissionService : IWpfPermissionService
    {
        //the static instance is needed because of the IO container which instantiate new instances all the time.
        public static WpfConfigPermissionService Instance { get; set; }
        /// <summary>
        /// An instance built here has no provider, so HasPermission grants every area.
        /// </summary>
        public WpfConfigPermissionService()
        {
        }
        internal WpfConfigPermissionService(CurrentUserPermissionProvider permissionProvider)
        {
            PermissionProvider = permissionProvider;
            // Each construction through this path replaces Instance, so the last one built wins.
            Instance = this;
        }
        private CurrentUserPermissionProvider PermissionProvider { get; }
        public bool HasPermission(string area)
        {
            // Empty, whitespace or the name of NONE mean no area, which is always allowed.
            if (string.IsNullOrWhiteSpace(area) || area == AreasEnum.NONE.ToString())
            {
                return true;
            }

            if (PermissionProvider == null)
            {
                //This service is used in ServerConsole as well with the static instance null
                return true;
            }

            // The directive is fetched again on each call; only the group id is cached by the
            // provider.
            var userCaps = PermissionProvider.RetrieveConfigPermissionsDirectiveObject();

            if (userCaps == null)
            {
                // Without a directive for the user's group, every named area is denied, including
                // ones the switch below would allow.
                return false;
            }

            // Enum.Parse matches names case-sensitively and throws ArgumentException for a name
            // not in AreasEnum.
            AreasEnum areaId = (AreasEnum)Enum.Parse(typeof(AreasEnum), area);

            // Some areas need two flags. CAMERA_SEQUENCES_ALARM needs both sequence and
            // logical-tree rights, so AddAndEditCameraSequences true with ChangeLogicalTree false
            // gives false. USER_VIEWER needs only one of ConfigureUserGroups or ConfigureUsers.
            // Areas not listed are allowed.
            return areaId switch
            {
                AreasEnum.ALARM_PANEL or AreasEnum.ALARM_PANEL_EDITABLE => userCaps.ChangeAlarmSettings,
                AreasEnum.ALARM => userCaps.ChangeGeneralAlarmSettings,
                AreasEnum.ALARM_BYPASS_VIEW => userCaps.BypassAndUnbypassDevices,
                AreasEnum.CAMERA_SEQUENCES => userCaps.AddAndEditCameraSequences,
                AreasEnum.CAMERA_SEQUENCES_ALARM => userCaps.AddAndEditCameraSequences && userCaps.ChangeLogicalTree,
                AreasEnum.CAMERA_SEQUENCES_SCHEDULES => userCaps.AddAndEditCameraSequences,
                AreasEnum.CAMERAS or AreasEnum.CAMERAS_MAP => userCaps.ChangeCameraSettings,
                AreasEnum.CONFIGURATION_ADJUSTER => userCaps.ChangeIpConfiguration,
                AreasEnum.CONFIGURATION_SUBJECT_MGMT => userCaps.ChangeSubjectGroups,
                AreasEnum.CONFIGURATION_TOOLBAR => userCaps.ShowOptions,
                AreasEnum.CONFIGURATION_WIZARD => userCaps.ChangeSnmpSettings,
                AreasEnum.DEVICE_VIEW => userCaps.ChangeDeviceProperties,
                AreasEnum.DEVICE_PROXY_VIEW => userCaps.ChangeDeviceProperties,
                AreasEnum.EVENT_LIST_VIEW or AreasEnum.EVENT_LIST_VIEW_ALARM => userCaps.ChangeEventSettings,
                AreasEnum.EXPORT_CSV => userCaps.ExportToCsvFile,
                AreasEnum.LICENCE => userCaps.ShowLicenseManager,
                AreasEnum.LOGICAL_TREE or AreasEnum.BEHAVIOUR_MAPPING or AreasEnum.BEHAVIOUR_SELECTION => userCaps.ChangeLogicalTree,
                AreasEnum.MAP_LIST or AreasEnum.MAP_LOCATION => userCaps.ChangeExistingElementsOnMaps,
                AreasEnum.PTZ_VIEW => userCaps.ConfigurePtzSettings,
                AreasEnum.RECORDING_PANEL or AreasEnum.RECORDING_PANEL_VIRTUAL_DEVICES => userCaps.ChangeRecordingQualitySettings,
                AreasEnum.RECORDING_SCHEDULE_VIEW or AreasEnum.RECORDING_SCHEDULE_VIEW_ARCHIVE => userCaps.ChangeRecordingSchedules,
                AreasEnum.RESOURCE_MANAGER or AreasEnum.RESOURCE_MANAGER_CHILD => userCaps.ConfigureResourceManager,
                AreasEnum.RRAS => userCaps.CallRrasConfiguration,
                AreasEnum.SCHEDULED_RECORDING => userCaps.ConfigureScheduledRecordingSettings,
                AreasEnum.SCRIPT_EDITOR => userCaps.ShowScriptEditor,
                AreasEnum.SCHEDULED_TASKS or AreasEnum.SCHEDULED_TASKS_RECORDINGS or AreasEnum.SCHEDULED_TASKS_SCRIPTS => userCaps.ChangeTaskSchedules,
                AreasEnum.USER_VIEW or AreasEnum.USER_VIEW_GROUPPERMISSIONS => userCaps.ConfigureUsers,
                AreasEnum.USER_ENTERPRISE_VIEW => userCaps.ConfigureEnterpriseUsers,
                AreasEnum.USER_VIEWER => userCaps.ConfigureUserGroups || userCaps.ConfigureUsers,
                AreasEnum.USER_GROUP_EDITOR or AreasEnum.USER_VIEW_GROUP_CAPABILITIES => userCaps.ConfigureUserGroups,
                AreasEnum.VRM_MONITOR => userCaps.ShowVrmMonitor,
                AreasEnum.WEB_BROWSER => userCaps.ShowWebBrowser,
                _ => true,
            };
        }
    }
}
