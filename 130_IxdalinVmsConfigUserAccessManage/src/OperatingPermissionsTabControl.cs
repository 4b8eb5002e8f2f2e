/*
 * Shows the selected user group's configuration permissions in an UltraTree and writes ticks back
 * through the tree nodes. OnActivate fetches the group's IConfigPermissionsModel from the model
 * provider, rebuilds the tree from its node provider, and initializes each permission node one
 * level below the top nodes. A shared updating flag makes AfterCheck events be ignored while the
 * tree is built and while one node's change is written, so check changes made in code do not
 * recurse into UpdatePermission. ModelProvider and SelectionAccessor must be set before OnActivate
 * runs.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Ixdalin.Vms.Config.UserAccessManagement.Common;
using Ixdalin.Vms.Config.UserAccessManagement.ConfigPermissions;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using Ixdalin.Vms.Config.UserAccessManagement.Permissions;
using ObjectRepository;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.UserAccessManagement
{
    /// <summary>
    /// The operating permissions of the selected group: its config permissions tree (ConfigPermissionDtoTreeBuilder over
    /// the group's ConfigPermissionsModel); a ticked node writes its permission and those of the nodes below it.
    /// </summary>
    internal class OperatingPermissionsTabControl : UserControl, IFilterableUserGroupAccessControl, IUserGroupAccessControl, IObjectBrokerControl
    {
        private readonly UltraTree configPermissionsTree = new UltraTree { Dock = DockStyle.Fill };
        private IUserAccessModelProvider modelProvider;
        private ISelectionAccessor selectionAccessor;
        /// <summary>
        /// True while OnActivate builds the tree or OnAfterCheck writes a node; OnAfterCheck
        /// returns early while it is set.
        /// </summary>
        private bool updating;

        public OperatingPermissionsTabControl()
        {
            Controls.Add(configPermissionsTree);
            configPermissionsTree.AfterCheck += OnAfterCheck;
        }

        public void SetUserGroupValidator(IUserGroupValidator userGroupValidator)
        {
        }

        public IUserAccessModelProvider ModelProvider
        {
            set { modelProvider = value; }
        }

        public ISelectionAccessor SelectionAccessor
        {
            set { selectionAccessor = value; }
        }

        public ObjectBroker Broker
        {
            set { }
        }

        public UserAccessControl UserTree { get; set; }

        internal ControlInformationData ControlInformationData { get; set; }

        public Guid HelpId
        {
            get { return new Guid("{D3904D0A-0660-4bab-A589-4F2DEA8EE96E}"); }
        }

        public string FilterTextBoxNullText
        {
            get { return string.Empty; }
        }

        public void OnFilterChanged()
        {
        }

        /// <summary>Builds the selected group's tree, each node showing its stored permission.</summary>
        public void OnActivate()
        {
            UserGroupBaseDataObject selectedGroup = selectionAccessor.SelectedGroup;
            // With no selected group the tree is left exactly as it was.
            if (selectedGroup == null)
            {
                return;
            }

            IConfigPermissionsModel model = modelProvider.GetConfigPermissionsModel(selectedGroup);
            // Set before building, so any AfterCheck raised during building or
            // InitializePermissions is ignored instead of being written back to the model.
            updating = true;
            try
            {
                new ConfigPermissionDtoTreeBuilder(model.ConfigPermissionNodeProvider).BuildTree(configPermissionsTree);
                // Visits only the second level: children of each top node that are
                // PermissionDtoNode. Top nodes and deeper nodes are not initialized here.
                foreach (PermissionDtoNode node in configPermissionsTree.Nodes.Cast<UltraTreeNode>().SelectMany(main => main.Nodes.OfType<PermissionDtoNode>()))
                {
                    node.InitializePermissions();
                }
            }
            finally
            {
                // Reset in finally, so an exception during building does not leave the tree
                // ignoring every later tick.
                updating = false;
            }
        }

        /// <summary>The permissions are written as they are ticked; the page's Accept saves them.</summary>
        public void OnAccept()
        {
        }

        public void OnCancel()
        {
        }

        private void OnAfterCheck(object sender, NodeEventArgs e)
        {
            var node = e.TreeNode as PermissionDtoNode;
            if (updating || node == null)
            {
                return;
            }

            // Guards against re-entry: if UpdatePermission changes the check state of other nodes,
            // their AfterCheck events return early.
            updating = true;
            try
            {
                node.UpdatePermission();
            }
            finally
            {
                updating = false;
            }
        }
    }
}
