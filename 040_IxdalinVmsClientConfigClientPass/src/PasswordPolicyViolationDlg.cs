/*
 * Builds a dialog listing policy-violating local users, then remote groups, in a three-column
 * details view. Each row shows name, description and group, and the OK button also answers Escape.
 */
using ObjectRepository.Packages.UserManagement;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ixdalin.Vms.Client.ConfigClient.PasswordPolicyValidation
{
    /// <summary>
    /// Provide dialog to list users which are violating the current password policy.
    /// </summary>
    internal partial class PasswordPolicyViolationDlg : Form
    {
        public PasswordPolicyViolationDlg(IEnumerable<UserDataObject> passwordPolicyViolatingUsers, IEnumerable<UserGroupDataObject> passwordPolicyViolatingRemoteGroups)
        {
            // InitializeComponent must run first because it creates the list view and columns that
            // both loops fill.
            InitializeComponent();
            foreach (UserDataObject user in passwordPolicyViolatingUsers)
            {
                ListViewItem listViewItem = new ListViewItem(user.LoginName);
                listViewItem.SubItems.Add(user.Description);
                listViewItem.SubItems.Add(user.UserGroup.DisplayName);
                listViewUsersAndGroups.Items.Add(listViewItem);
            }

            // Groups are added after all users, and no sorting is set, so they appear below them.
            foreach (UserGroupDataObject userGroup in passwordPolicyViolatingRemoteGroups)
            {
                ListViewItem listViewItem = new ListViewItem(userGroup.DisplayName);
                listViewItem.SubItems.Add(userGroup.Description);
                // The third column gets a fixed resource label instead of a group name.
                listViewItem.SubItems.Add(Resources.USERGROUPTREE_REMOTEGROUPS);
                listViewUsersAndGroups.Items.Add(listViewItem);
            }
        }
    }
}
