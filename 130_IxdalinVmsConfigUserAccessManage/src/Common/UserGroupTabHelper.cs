using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabControl;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Config.UserAccessManagement.Common
{
    /// <summary>
    /// The pages of a tab control of the user access page: each is shown for the kinds of group it was added for
    /// (and its condition), and the page of the selected tab is activated for the selected group.
    /// </summary>
    internal class UserGroupTabHelper
    {
        private readonly UltraTabControl tabControl;
        private readonly List<Entry> entries = new List<Entry>();
        private ISelectionAccessor selectionAccessor;

        internal UserGroupTabHelper(Control owner, UltraTabControl tabControl)
        {
            this.tabControl = tabControl;
            this.tabControl.SelectedTabChanged += delegate { ActivateSelectedTab(); };
        }

        internal ISelectionAccessor SelectionAccessor
        {
            set { selectionAccessor = value; }
        }

        internal ControlInformationData ControlInformationData { get; set; }

        internal IEnumerable<IUserGroupAccessControl> UserGroupAccessControls
        {
            get { return entries.Select(entry => entry.Control); }
        }

        internal IEnumerable<IObjectBrokerControl> ObjectBrokerControls
        {
            get { return entries.Select(entry => entry.Control).OfType<IObjectBrokerControl>(); }
        }

        internal void Add(IUserGroupAccessControl control, params UserGroupType[] userGroupTypes)
        {
            Add(control, userGroupTypes, selectedUserGroup => true);
        }

        internal void Add(IUserGroupAccessControl control, UserGroupType[] userGroupTypes, Func<UserGroupBaseDataObject, bool> condition)
        {
            entries.Add(new Entry { Control = control, UserGroupTypes = userGroupTypes, Condition = condition });
        }

        /// <summary>Shows the tabs of the selected group's kind and activates the selected one.</summary>
        internal void OnActivate()
        {
            UserGroupBaseDataObject selectedGroup = selectionAccessor == null ? null : selectionAccessor.SelectedGroup;
            foreach (Entry entry in entries)
            {
                UltraTab tab = TabOf(entry.Control);
                if (tab != null)
                {
                    tab.Visible = selectedGroup != null && entry.UserGroupTypes.Contains(KindOf(selectedGroup)) && entry.Condition(selectedGroup);
                }
            }

            if (tabControl.SelectedTab == null || !tabControl.SelectedTab.Visible)
            {
                tabControl.SelectedTab = tabControl.Tabs.FirstOrDefault(tab => tab.Visible);
            }

            ActivateSelectedTab();
        }

        /// <summary>
        /// The kind of group the pages are shown for: a local group has device and operating permissions, a remote
        /// (enterprise access) group operating permissions only, a Multisite (enterprise user) group configuration of
        /// its device permissions only.
        /// </summary>
        private static UserGroupType KindOf(UserGroupBaseDataObject userGroup)
        {
            switch (userGroup.UserGroupType)
            {
                case UserGroupType.Remote:
                    return UserGroupType.Client;
                case UserGroupType.Multisite:
                    return UserGroupType.Configuration;
                default:
                    return UserGroupType.Device;
            }
        }

        private void ActivateSelectedTab()
        {
            if (tabControl.SelectedTab == null || selectionAccessor == null || selectionAccessor.SelectedGroup == null)
            {
                return;
            }

            foreach (Entry entry in entries)
            {
                if (TabOf(entry.Control) == tabControl.SelectedTab)
                {
                    entry.Control.OnActivate();
                }
            }
        }

        private UltraTab TabOf(IUserGroupAccessControl control)
        {
            return tabControl.Tabs.FirstOrDefault(tab => tab.TabPage != null && tab.TabPage.Controls.Contains((Control)control));
        }

        private class Entry
        {
            public IUserGroupAccessControl Control;
            public UserGroupType[] UserGroupTypes;
            public Func<UserGroupBaseDataObject, bool> Condition;
        }
    }
}
