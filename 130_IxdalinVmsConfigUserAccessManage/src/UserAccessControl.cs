/*
 * Keeps the configuration's user groups and their users in a two-level tree and lets the tab
 * control beside it read the selected group back through SelectedGroup. Toolbar buttons add a
 * local group, add a user to the selected group or set a user's password, and each of these marks
 * the repository dirty. OnActivate rebuilds the tree from the object broker and reselects the
 * object that was active before. Accept and Cancel both invalidate the model provider, mark the
 * repository clean and run OnActivate again, so the tree shows the saved or rejected state.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Ixdalin.Vms.Config.Core;
using Ixdalin.Vms.Config.UserAccessManagement.Common;
using Ixdalin.Vms.Config.UserAccessManagement.DataAccessObjectLayer;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using Ixdalin.Vms.Config.UserAccessManagement.UserAccessControlMainTab;
using Ixdalin.Vms.Shared.Cryptography;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.UserManagement;
using GuiMessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Config.UserAccessManagement
{
    /// <summary>
    /// The user access page: the user groups and their users in a tree, the selected group's permission tabs
    /// (UserGroupTabControl) beside it. New groups and users go into the configuration; Accept saves the models
    /// (UserAccessModelProvider.Update) and the configuration, Cancel drops both.
    /// </summary>
    internal class UserAccessControl : ConfigurationControl, IUserGroupValidator, ISelectionAccessor
    {
        /// <summary>
        /// Serves both as the toolbar caption and as the base login name that UniqueName numbers
        /// for new users.
        /// </summary>
        private const string NewUserName = "New User";
        private const string UserPasswordCaption = "Password...";

        /// <summary>The hash engine the user management package hashes a user's password with.</summary>
        private static readonly IHashEngine HashEngine = HashEngineFactory.Create(new HashParametersInput(keyDerivationFunction: "PBKDF2", hashAlgorithmName: HashAlgorithmName.SHA256));

        /// <summary>
        /// HideSelection is false so the selected node stays highlighted while focus is in the
        /// tabs.
        /// </summary>
        private readonly UltraTree userTree = new UltraTree { Dock = DockStyle.Left, Width = 260, HideSelection = false };
        private readonly UserGroupTabControl userGroupTabControl = new UserGroupTabControl { Dock = DockStyle.Fill };
        /// <summary>
        /// Created once in the constructor and shared with the tab control, which reads and edits
        /// the same models; it is invalidated after every Accept and Cancel.
        /// </summary>
        private readonly IStatefulUserAccessModelProvider modelProvider;

        /// <remarks>
        /// No part of the configuration client holds a licence checker: without one the offline operator client
        /// feature counts as not licensed (FeatureStatusVerifcation).
        /// </remarks>
        internal UserAccessControl()
        {
            Name = "UserAccessControl";
            // The lambdas read FilterTextBox.Text and ObjectBroker each time they are called, so
            // the provider sees the current filter text and the broker set later, not their values
            // at construction.
            modelProvider = new UserAccessModelProvider(new UserAccessFilterProvider(() => FilterTextBox.Text),
                                                        new ObjectBrokerDAOProvider(() => ObjectBroker), null);
            modelProvider.UserAccessModelChanged += delegate { SetRepositoryDirty(); };

            // The Fill control is added before the left-docked tree so the tree claims its left
            // strip first and the tab control fills only the rest; the other order would let the
            // tab control cover the tree.
            ConfigurationControl_Fill_Panel.Controls.Add(userGroupTabControl);
            ConfigurationControl_Fill_Panel.Controls.Add(userTree);
            userTree.AfterSelect += delegate { ActivateSelectedGroup(); };
            userTree.AfterLabelEdit += OnAfterLabelEdit;

            // The tab control gets this page as its name and password validator, its source for
            // the selected group and the tree whose caption it refreshes; these must be set before
            // any OnActivate reaches it.
            userGroupTabControl.SetUserGroupValidator(this);
            userGroupTabControl.ModelProvider = modelProvider;
            userGroupTabControl.SelectionAccessor = this;
            userGroupTabControl.UserTree = this;

            AddToolbarButton(UserGroupTypeUtility.DialogTitleNewUserGroup(UserGroupType.Local, false), null, OnNewUserGroup);
            AddToolbarButton(NewUserName, null, OnNewUser);
            AddToolbarButton(UserPasswordCaption, null, OnUserPassword);
        }

        protected override string Title
        {
            get { return Resources.Resources.UserGroups; }
        }

        protected override Guid HelpId
        {
            get { return userGroupTabControl.HelpId; }
        }

        #region ISelectionAccessor

        /// <summary>The group of the selected node: the group itself or the group of a selected user.</summary>
        public UserGroupBaseDataObject SelectedGroup
        {
            get
            {
                // With no node selected or active, no group is selected and ActivateSelectedGroup
                // hides the tab control.
                if (SelectedNode == null)
                {
                    return null;
                }

                var user = SelectedNode.Tag as UserDataObject;
                // A user node yields its owning group; a tag that is neither a user nor a group
                // yields null.
                return user != null ? user.UserGroup as UserGroupBaseDataObject : SelectedNode.Tag as UserGroupBaseDataObject;
            }
        }

        private UltraTreeNode SelectedNode
        {
            // Prefers the first selected node and falls back to the active node when nothing is
            // selected.
            get { return userTree.SelectedNodes.Count > 0 ? userTree.SelectedNodes[0] : userTree.ActiveNode; }
        }

        #endregion

        #region IUserGroupValidator

        /// <summary>
        /// A name must not be empty, nor the name of another group: the configuration refuses a group name twice
        /// (InternalName is unique, whatever the case), as it is added.
        /// </summary>
        public bool ValidateUserGroupName(string userGroupName)
        {
            // Empty or whitespace-only names fail silently, while a duplicate name also shows a
            // message.
            if (string.IsNullOrEmpty(userGroupName) || userGroupName.Trim().Length == 0)
            {
                return false;
            }

            // Compares the trimmed name, ignoring case, so "Operators " is refused when a group
            // "operators" exists.
            if (Groups().Any(group => string.Equals(group.InternalName, userGroupName.Trim(), StringComparison.OrdinalIgnoreCase)))
            {
                GuiMessageBox.ShowInformation(Resources.Resources.USERGROUP_NAME_NOT_UNIQUE);
                return false;
            }

            return true;
        }

        public bool ValidateUserGroupPasswords(string password, string confirmPassword, SecuritySettingsDataObject securitySettings, byte[] oldPasswordHash, bool silent)
        {
            if (password != confirmPassword)
            {
                // With silent set, a mismatch still returns false but shows no message.
                if (!silent)
                {
                    GuiMessageBox.ShowError(Resources.Resources.MESSAGE_KEY_NOT_MATCHING);
                }
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>Shows the selected node's caption again (a page changed the group or user it shows).</summary>
        internal void UpdateCurrentNode()
        {
            // Uses the active node, not SelectedNode, so the caption shown is the one the tab
            // control is working on.
            if (userTree.ActiveNode != null)
            {
                userTree.ActiveNode.Text = Caption(userTree.ActiveNode.Tag);
            }
        }

        protected override void OnActivate(ConfigurationControl lastActiveConfig)
        {
            // Captures the active node's object before FillTree clears the nodes, so the same
            // group or user can be found again by Equals after the rebuild; with no active node it
            // falls back to the first group.
            object selected = userTree.ActiveNode == null ? null : userTree.ActiveNode.Tag;
            userGroupTabControl.Broker = ObjectBroker;
            UserGroupBaseDataObject loginGroup = PermissionChecker.LoginUserGroup();
            // The admin flag follows the logged-in user's group type.
            userGroupTabControl.ControlInformationData = new ControlInformationData(loginGroup is UserGroupAdminDataObject, loginGroup);
            FillTree();
            Select(selected ?? (userTree.Nodes.Count > 0 ? userTree.Nodes[0].Tag : null));
            UpdateRepositoryDirty();
        }

        /// <summary>Saves the models and the configuration.</summary>
        protected override void OnAccept()
        {
            // The tab control commits its pending edits first, then the models write into the
            // configuration, and only then is the configuration submitted; Invalidate comes after
            // so the models reload from the saved state.
            userGroupTabControl.OnAccept();
            modelProvider.Update();
            SubmitRepository();
            modelProvider.Invalidate();
            SetRepositoryClean();
            OnActivate(this);
        }

        protected override void OnCancel()
        {
            userGroupTabControl.OnCancel();
            RejectRepository();
            modelProvider.Invalidate();
            SetRepositoryClean();
            OnActivate(this);
        }

        public override void ConfigActivationFinished()
        {
            userGroupTabControl.ConfigActivationFinished();
        }

        private void OnNewUserGroup(object sender, EventArgs e)
        {
            // The proposed name is numbered against display names, e.g. "New User Group (2)" when
            // "New User Group" exists; the form's own validation then checks the entered name
            // against internal names.
            using (var form = new AddUserGroupForm(this, UniqueName("New User Group", name => Groups().Any(group => group.DisplayName == name)), false, UserGroupType.Local))
            {
                if (form.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                var userGroup = new UserGroupDataObject();
                Helper.InitUserGroup(ObjectBroker, form.UserGroupName.Trim(), userGroup);
                userGroup.Description = form.UserGroupDescription;
                // The group is added to the first group root; FillTree then rebuilds the tree so
                // Select can find its node.
                ObjectBroker[typeof(UserGroupRootDataObject)].GetFirst<UserGroupRootDataObject>().UserGroups.Add(userGroup);
                FillTree();
                Select(userGroup);
                SetRepositoryDirty();
            }
        }

        /// <summary>Adds a user to the selected group as the user management package makes users: an empty password to be changed at the first logon.</summary>
        private void OnNewUser(object sender, EventArgs e)
        {
            // Only a UserGroupDataObject can take users, so any other group kind gets the same
            // prompt as no selection.
            var userGroup = SelectedGroup as UserGroupDataObject;
            if (userGroup == null)
            {
                GuiMessageBox.ShowInformation(Resources.Resources.PROMPT_SELECT_GROUP);
                return;
            }

            // Login names must be unique among all users in the broker, compared exactly,
            // including case.
            string loginName = UniqueName(NewUserName, name => ObjectBroker[typeof(UserDataObject)].Cast<UserDataObject>().Any(user => user.LoginName == name));
            UserDataObject newUser = Helper.CreateAndAddUser(loginName, userGroup, HashEngine, string.Empty);
            FillTree();
            Select(newUser);
            SetRepositoryDirty();
        }

        /// <summary>
        /// Gives the selected user the password of the dialog, stored as the user management package stores the admin's:
        /// its hash string, the account enabled (the package makes a user of a group that checks password complexity
        /// without a password and disabled). The user still changes it at the first logon, as the package makes users.
        /// </summary>
        private void OnUserPassword(object sender, EventArgs e)
        {
            // Returns without a message when the selected node is a group or nothing is selected.
            var user = SelectedNode == null ? null : SelectedNode.Tag as UserDataObject;
            if (user == null)
            {
                return;
            }

            using (var dialog = new SelectPasswordDialog(user.LoginName))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                // Along with the new hash, the MD5Hash field is cleared and the wrong password
                // counter is reset to zero.
                user.UserProfile.SetPasswordHashString(HashEngine.Hash(dialog.Password));
                user.UserProfile.MD5Hash = null;
                user.UserProfile.WrongPasswordCounter = 0;
                user.UserProfile.ResetAccountEnabledState(true);
                SetRepositoryDirty();
            }
        }

        private void OnAfterLabelEdit(object sender, NodeEventArgs e)
        {
            var user = e.TreeNode.Tag as UserDataObject;
            // Only user nodes are editable (group nodes have label edit off); an empty label
            // leaves the login name unchanged.
            if (user != null && !string.IsNullOrEmpty(e.TreeNode.Text))
            {
                user.LoginName = e.TreeNode.Text;
                SetRepositoryDirty();
            }
        }

        private UserGroupBaseDataObject[] Groups()
        {
            // Returns an array copy of the first root's groups, so callers may scan it more than
            // once.
            return ObjectBroker[typeof(UserGroupRootDataObject)].GetFirst<UserGroupRootDataObject>().UserGroups.Cast<UserGroupBaseDataObject>().ToArray();
        }

        private static string UniqueName(string baseName, Func<string, bool> exists)
        {
            string name = baseName;
            // Tries the base name first, then numbers from 2 up: if "New User" and "New User (2)"
            // exist, the result is "New User (3)".
            for (int i = 2; exists(name); i++)
            {
                name = baseName + " (" + i + ")";
            }
            return name;
        }

        private static string Caption(object tag)
        {
            var user = tag as UserDataObject;
            // The tag must be a user or a group; any other tag makes the cast throw.
            return user != null ? user.LoginName : ((UserGroupBaseDataObject)tag).DisplayName;
        }

        private void FillTree()
        {
            // Rebuilds all nodes from scratch, so any earlier node references become stale.
            userTree.Nodes.Clear();
            foreach (UserGroupBaseDataObject userGroup in Groups())
            {
                var groupNode = new UltraTreeNode { Text = Caption(userGroup), Tag = userGroup };
                groupNode.Override.LabelEdit = Infragistics.Win.DefaultableBoolean.False;
                userTree.Nodes.Add(groupNode);
                var group = userGroup as UserGroupDataObject;
                // Only UserGroupDataObject groups get user child nodes; other group kinds appear
                // as single nodes.
                if (group != null)
                {
                    foreach (UserDataObject user in group.Users)
                    {
                        groupNode.Nodes.Add(new UltraTreeNode { Text = Caption(user), Tag = user });
                    }
                }
            }
            userTree.ExpandAll();
        }

        private void Select(object tag)
        {
            // Searches both levels, groups and then each group's users, in tree order and matches
            // by Equals on the tag.
            UltraTreeNode node = userTree.Nodes.Cast<UltraTreeNode>().SelectMany(groupNode => new[] { groupNode }.Concat(groupNode.Nodes.Cast<UltraTreeNode>())).FirstOrDefault(candidate => Equals(candidate.Tag, tag));
            if (node != null)
            {
                userTree.ActiveNode = node;
                node.Selected = true;
            }
            // Runs even when no node matched, so the tab control always follows whatever selection
            // remains.
            ActivateSelectedGroup();
        }

        private void ActivateSelectedGroup()
        {
            // The tab control is hidden when no group is selected but still gets OnActivate.
            userGroupTabControl.Visible = SelectedGroup != null;
            userGroupTabControl.OnActivate();
        }
    }
}
