/*
 * Fills an Infragistics UltraTree with the config permission tree: ten top-level category nodes,
 * each a tri-state checkbox node with a localized caption, a fixed key and an icon, each holding
 * child nodes taken from the ConfigPermissionDtoNodeProvider passed to the constructor. BuildTree
 * is the only entry point: it clears the tree, calls one private Add method per category in a
 * fixed order, and then expands everything. Every Add method follows the same steps: create the
 * parent, attach its icon, add it to the tree's root collection, and then append the provider's
 * nodes in display order. The builder holds no state besides the provider, so a second BuildTree
 * call repeats the same layout on a cleared tree.
 */
using Ixdalin.Vms.Config.UserAccessManagement.Resources;
using Infragistics.Win.UltraWinTree;

namespace Ixdalin.Vms.Config.UserAccessManagement.ConfigPermissions
{
    /// <summary>
    /// Provides functions to build the config permissions tree in a
    /// certain structure for the ultra tree in the user access manager.
    /// </summary>
    internal class ConfigPermissionDtoTreeBuilder
    {
        /// <summary>
        /// Source of every child node. Each BuildTree call reads each of its node properties once,
        /// one per child slot below.
        /// </summary>
        private readonly ConfigPermissionDtoNodeProvider nodeProvider;

        #region Public

        /// <summary>
        /// Stores the provider for later BuildTree calls. Nothing is read from it until then.
        /// </summary>
        internal ConfigPermissionDtoTreeBuilder(ConfigPermissionDtoNodeProvider nodeProvider)
        {
            this.nodeProvider = nodeProvider;
        }

        #endregion

        /// <summary>
        /// Rebuilds the whole tree on the control passed in. Each Add call appends to the end of
        /// the root Nodes collection, so the order of the calls below is the top-down order of the
        /// categories in the tree.
        /// </summary>
        internal void BuildTree(UltraTree ultraTreeConfigPermissions)
        {
            // Clearing first keeps a repeated call from stacking a second set of category nodes
            // under the first set.
            ultraTreeConfigPermissions.Nodes.Clear();

            AddLogonPermissionTreeNodes(ultraTreeConfigPermissions);
            AddDeviceTreeNodes(ultraTreeConfigPermissions);
            AddMapsStructureTreeNodes(ultraTreeConfigPermissions);
            AddScheduleTreeNodes(ultraTreeConfigPermissions);
            AddCamerasAndRecordingTreeNodes(ultraTreeConfigPermissions);
            AddEventTreeNodes(ultraTreeConfigPermissions);
            AddAlarmsTreeNodes(ultraTreeConfigPermissions);
            AddUserGroupsTreeNodes(ultraTreeConfigPermissions);
            AddCommandTreeNodes(ultraTreeConfigPermissions);
            AddReportTreeNodes(ultraTreeConfigPermissions);

            // Runs after all categories are added, so every parent is opened and all permission
            // checkboxes are visible at once. Nodes added after this call are not covered by it.
            ultraTreeConfigPermissions.ExpandAll();
        }

        #region Private

        /// <summary>
        /// Builds the logon category, which has a single child. The same create, add image, attach,
        /// fill pattern repeats in every Add method below.
        /// </summary>
        private void AddLogonPermissionTreeNodes(UltraTree ultraTreeConfigPermissions)
        {
            // CheckBoxTriState gives the parent a checkbox with three states: checked, unchecked
            // and indeterminate. Text is the localized caption, while Key is a fixed identifier
            // that does not change with the UI language.
            var mainNode = new UltraTreeNode
            {
                Text = Resources.Resources.LogonPermissions,
                Key = "LogonPermissions",
                Override = { NodeStyle = NodeStyle.CheckBoxTriState }
            };

            mainNode.LeftImages.Add(Resources.Resources.ConfigPermissionsMainLogonPermissions_40);

            // The parent joins the tree's root collection before its children are added, so the
            // children are appended to a node that already sits in the tree.
            ultraTreeConfigPermissions.Nodes.Add(mainNode);

            // Child nodes come ready-made from the provider. This class sets none of their text,
            // style or check state.
            mainNode.Nodes.Add(nodeProvider.LogonToConfigClient);
        }

        private void AddDeviceTreeNodes(UltraTree ultraTreeConfigPermissions)
        {
            var mainNode = new UltraTreeNode
            {
                Text = Resources.Resources.DeviceTree,
                Key = "Devices",
                Override = { NodeStyle = NodeStyle.CheckBoxTriState }
            };

            mainNode.LeftImages.Add(Resources.Resources.ConfigPermissionsDeviceTree_40);

            ultraTreeConfigPermissions.Nodes.Add(mainNode);

            // Children appear in the order of these Add calls, so reordering the lines reorders
            // the checkboxes shown under this category.
            mainNode.Nodes.Add(nodeProvider.ChangeDeviceProperties);
            mainNode.Nodes.Add(nodeProvider.ShowVcaTab);
            mainNode.Nodes.Add(nodeProvider.ShowWebBrowser);
            mainNode.Nodes.Add(nodeProvider.ShowVrmMonitor);
            mainNode.Nodes.Add(nodeProvider.ChangeSubjectGroups);
            mainNode.Nodes.Add(nodeProvider.BypassAndUnbypassDevices);
        }

        private void AddMapsStructureTreeNodes(UltraTree ultraTreeConfigPermissions)
        {
            var mainNode = new UltraTreeNode
            {
                Text = Resources.Resources.MapsAndStructure,
                Key = "MapsAndStructure",
                Override = { NodeStyle = NodeStyle.CheckBoxTriState }
            };

            mainNode.LeftImages.Add(Resources.Resources.ConfigPermissionsMapsStructure_40);

            ultraTreeConfigPermissions.Nodes.Add(mainNode);

            mainNode.Nodes.Add(nodeProvider.ChangeLogicalTree);
            mainNode.Nodes.Add(nodeProvider.ChangeExistingElementsOnMaps);
            mainNode.Nodes.Add(nodeProvider.AddAndEditCameraSequences);
        }

        private void AddScheduleTreeNodes(UltraTree ultraTreeConfigPermissions)
        {
            var mainNode = new UltraTreeNode
            {
                Text = Resources.Resources.Schedules,
                Key = "Schedules",
                Override = { NodeStyle = NodeStyle.CheckBoxTriState }
            };

            mainNode.LeftImages.Add(Resources.Resources.ConfigPermissionsScheduler_40);

            ultraTreeConfigPermissions.Nodes.Add(mainNode);

            mainNode.Nodes.Add(nodeProvider.ChangeRecordingSchedules);
            mainNode.Nodes.Add(nodeProvider.ChangeTaskSchedules);
        }

        private void AddCamerasAndRecordingTreeNodes(UltraTree ultraTreeConfigPermissions)
        {
            var mainNode = new UltraTreeNode
            {
                Text = Resources.Resources.CamerasAndRecording,
                Key = "CamerasAndRecording",
                Override = { NodeStyle = NodeStyle.CheckBoxTriState }
            };

            mainNode.LeftImages.Add(Resources.Resources.ConfigPermissionsCameraSettings_40);

            ultraTreeConfigPermissions.Nodes.Add(mainNode);

            mainNode.Nodes.Add(nodeProvider.ChangeCameraSettings);
            mainNode.Nodes.Add(nodeProvider.ChangeMinMaxRetentionTime);
            mainNode.Nodes.Add(nodeProvider.ChangeRecordingQualitySettings);
            mainNode.Nodes.Add(nodeProvider.ConfigureScheduledRecordingSettings);
            mainNode.Nodes.Add(nodeProvider.ConfigurePtzSettings);
        }

        private void AddEventTreeNodes(UltraTree ultraTreeConfigPermissions)
        {
            var mainNode = new UltraTreeNode
            {
                Text = Resources.Resources.Events,
                Key = "Events",
                Override = { NodeStyle = NodeStyle.CheckBoxTriState }
            };

            mainNode.LeftImages.Add(Resources.Resources.ConfigPermissionsEvents_40);

            ultraTreeConfigPermissions.Nodes.Add(mainNode);

            mainNode.Nodes.Add(nodeProvider.ChangeEventSettings);
        }

        private void AddAlarmsTreeNodes(UltraTree ultraTreeConfigPermissions)
        {
            var mainNode = new UltraTreeNode
            {
                Text = Resources.Resources.Alarms,
                Key = "Alarms",
                Override = { NodeStyle = NodeStyle.CheckBoxTriState }
            };

            mainNode.LeftImages.Add(Resources.Resources.ConfigPermissionsAlarms_40);

            ultraTreeConfigPermissions.Nodes.Add(mainNode);

            mainNode.Nodes.Add(nodeProvider.ChangeAlarmSettings);
            mainNode.Nodes.Add(nodeProvider.ChangeGeneralAlarmSettings);
            mainNode.Nodes.Add(nodeProvider.ConfigureResourceManager);
        }

        private void AddUserGroupsTreeNodes(UltraTree ultraTreeConfigPermissions)
        {
            var mainNode = new UltraTreeNode
            {
                Text = Resources.Resources.UserGroups,
                Key = "UserGroups",
                Override = { NodeStyle = NodeStyle.CheckBoxTriState }
            };

            mainNode.LeftImages.Add(Resources.Resources.ConfigPermissionsMainUserGroups_40);

            ultraTreeConfigPermissions.Nodes.Add(mainNode);

            mainNode.Nodes.Add(nodeProvider.ConfigureUserGroups);
            mainNode.Nodes.Add(nodeProvider.ConfigureUsers);
            mainNode.Nodes.Add(nodeProvider.ConfigureEnterpriseUsers);
        }

        /// <summary>
        /// Commands is the largest category, with thirteen children, each a separate command
        /// permission from the provider.
        /// </summary>
        private void AddCommandTreeNodes(UltraTree ultraTreeConfigPermissions)
        {
            var mainNode = new UltraTreeNode
            {
                Text = Resources.Resources.Commands,
                Key = "Commands",
                Override = { NodeStyle = NodeStyle.CheckBoxTriState }
            };

            mainNode.LeftImages.Add(Resources.Resources.ConfigPermissionsMenu_24);

            ultraTreeConfigPermissions.Nodes.Add(mainNode);

            mainNode.Nodes.Add(nodeProvider.CallActivationManager);
            mainNode.Nodes.Add(nodeProvider.CallExportImportConfiguration);
            mainNode.Nodes.Add(nodeProvider.ExportDeviceInformationForOpc);
            mainNode.Nodes.Add(nodeProvider.CallInitialDeviceScan);
            mainNode.Nodes.Add(nodeProvider.CallProtectDevicesWithDefaultPassword);
            mainNode.Nodes.Add(nodeProvider.ChangeIpConfiguration);
            mainNode.Nodes.Add(nodeProvider.ShowScriptEditor);
            mainNode.Nodes.Add(nodeProvider.CallResourceConverter);
            mainNode.Nodes.Add(nodeProvider.CallRrasConfiguration);
            mainNode.Nodes.Add(nodeProvider.ShowLicenseManager);
            mainNode.Nodes.Add(nodeProvider.ChangeSnmpSettings);
            mainNode.Nodes.Add(nodeProvider.ShowOptions);
            mainNode.Nodes.Add(nodeProvider.ChangeRemoteAccessSettings);
        }

        /// <summary>
        /// Reports is added last, so it is the bottom category of the tree.
        /// </summary>
        private void AddReportTreeNodes(UltraTree ultraTreeConfigPermissions)
        {
            var mainNode = new UltraTreeNode
            {
                Text = Resources.Resources.Reports,
                Key = "Reports",
                Override = { NodeStyle = NodeStyle.CheckBoxTriState }
            };

            mainNode.LeftImages.Add(Resources.Resources.ConfigPermissionsReports_24);

            ultraTreeConfigPermissions.Nodes.Add(mainNode);

            mainNode.Nodes.Add(nodeProvider.ConfigPermissionsReports);
            mainNode.Nodes.Add(nodeProvider.ExportToCsvFile);
        }

        #endregion
    }
}
