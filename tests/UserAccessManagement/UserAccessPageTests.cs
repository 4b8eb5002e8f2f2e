/*
 * Drives the user access configuration page end to end on an STA thread. A temporary wiring file
 * and repository file are set up, and the plug-in list loads the page's assembly. The page is
 * hosted in a shown form and activated. Each test's actions then click toolbar tools, fill the
 * add-group dialog, tick a permission node and call the page's accept method through reflection.
 * Message boxes the page raises are closed from the Idle event, and their texts are collected for
 * the assertions. Once the page is gone and repository access is restored, the file is reopened in
 * a new broker, so each check sees only what was persisted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.Tests.Authentication;
using Ixdalin.Tests.ConfigClientExtensions;
using Ixdalin.Vms.Config.Core;
using Ixdalin.Vms.Core;
using ObjectRepository;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.UserAccessManagement
{
    /// <summary>The session of a user of the admin group, as P4's session context gives it.</summary>
    public class AdminSession : ISessionContextAccessor
    {
        /// <summary>
        /// Builds a new table on every call whose PermissionGroupId is the object id of the first
        /// admin group in the repository access current at call time. It therefore resolves through
        /// whichever access override is in place when the page reads the session.
        /// </summary>
        public Hashtable GetSessionContext() =>
            new Hashtable { { "PermissionGroupId", global::ObjectRepository.DataObject.GetObjectId(ObjectRepositoryAccess.Latest[typeof(UserGroupAdminDataObject)].GetFirst<UserGroupAdminDataObject>()) } };
    }

    /// <summary>
    /// 130's user access page as P4 loads it: its extension named in a plug-in list publishes the page, whose toolbar
    /// adds a user group through its dialog and a user, whose operating permissions tab ticks a config permission,
    /// and whose Accept saves the configuration.
    /// </summary>
    public class UserAccessPageTests
    {
        /// <summary>
        /// The tree lookup needs exactly one tree on the page with a top-level UserGroups node. The
        /// reopened file must hold the group with only the one new user, and with its
        /// ConfigureUsers directive set.
        /// </summary>
        [Fact]
        public void A_group_added_on_the_page_with_a_user_and_a_ticked_permission_is_saved()
        {
            RunOnPage((page, broker, messages) =>
            {
                AddGroup(page, "Operators");
                Click(page, "New User");
                SelectTab(page, "Operating Permissions");
                UltraTreeNode configureUsers = ControlTree.Descendants(page).OfType<UltraTree>().Single(t => t.Nodes.Exists("UserGroups")).Nodes["UserGroups"].Nodes["Configure users"];
                configureUsers.CheckedState = CheckState.Checked;
                Accept(page);
                Assert.Empty(messages);
            }, saved =>
            {
                UserGroupDataObject group = saved[typeof(UserGroupDataObject)].Cast<UserGroupDataObject>().Single(g => g.DisplayName == "Operators");
                Assert.Equal(new[] { "New User" }, group.Users.Cast<UserDataObject>().Select(u => u.LoginName));
                Assert.True(Helper.GetConfigPermissionsDirectives(saved, group).ConfigureUsers);
            });
        }

        /// <summary>
        /// The first group is accepted, so it is in the file before the second name, differing only
        /// in case, is refused. AddGroup then cancels the dialog that stays open. Only exactly one
        /// group named Operators is checked, since the name comparison is case-sensitive.
        /// </summary>
        [Fact]
        public void A_second_group_of_a_saved_name_in_any_case_is_refused_with_the_pages_message_and_not_added()
        {
            RunOnPage((page, broker, messages) =>
            {
                AddGroup(page, "Operators");
                Accept(page);
                AddGroup(page, "OPERATORS");
                Assert.Equal(new[] { "A user group with this name exists already." }, messages);
                Accept(page);
            }, saved => Assert.Single(saved[typeof(UserGroupDataObject)].Cast<UserGroupDataObject>(), g => g.DisplayName == "Operators"));
        }

        /// <summary>Adds a group through the page's dialog; a dialog that stays open after OK (its name refused) is cancelled.</summary>
        private static void AddGroup(ConfigurationControl page, string name)
        {
            // Set once OK has been clicked. A later Idle that still finds the dialog open means OK
            // did not close it, so Cancel is clicked to let the dialog's modal loop end.
            bool okClicked = false;
            EventHandler fill = (s, e) =>
            {
                // Idle is raised inside the dialog's modal loop, which is how this handler reaches
                // a form opened by the blocking click. The last open form with that name is the
                // one taken.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Name == "AddUserGroupForm");
                // While a message box is open, nothing is done here; the message box handler
                // registered in RunOnPage closes it first.
                if (dialog == null || Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == "MessageBoxForm")) return;
                if (okClicked)
                {
                    ((Button)dialog.Controls.Find("UserGroupCancelButton", true).Single()).PerformClick();
                    return;
                }
                // Set before the click because OK may open a modal message box whose loop raises
                // Idle again and re-enters this handler.
                okClicked = true;
                dialog.Controls.Find("userGroupNameTextBox", true).Single().Text = name;
                ((Button)dialog.Controls.Find("UserGroupOkButton", true).Single()).PerformClick();
            };
            // Attached only around the click, which returns after the modal dialog has closed;
            // detaching keeps later Idle events away from other forms.
            Application.Idle += fill;
            Click(page, "New User Group");
            Application.Idle -= fill;
        }

        /// <summary>
        /// Takes the first tab control on the page that has a tab with this text. Single fails if
        /// that control holds two tabs with the same text.
        /// </summary>
        private static void SelectTab(ConfigurationControl page, string text)
        {
            var tabs = ControlTree.Descendants(page).OfType<Infragistics.Win.UltraWinTabControl.UltraTabControl>().First(t => t.Tabs.Cast<Infragistics.Win.UltraWinTabControl.UltraTab>().Any(tab => tab.Text == text));
            tabs.SelectedTab = tabs.Tabs.Cast<Infragistics.Win.UltraWinTabControl.UltraTab>().Single(tab => tab.Text == text);
        }

        /// <summary>
        /// Reads the non-public Tools of the control and each tool's non-public Button, then clicks
        /// the one button whose text equals the caption. Single fails on no match or on two
        /// matches, and a modal dialog opened by the click blocks here until it closes.
        /// </summary>
        private static void Click(ConfigurationControl page, string caption)
        {
            var tools = (IEnumerable<Tool>)typeof(ConfigurationControl).GetProperty("Tools", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
            var button = (ToolStripButton)typeof(Tool).GetProperty("Button", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tools.Single(t => ((ToolStripButton)typeof(Tool).GetProperty("Button", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(t)).Text == caption));
            button.PerformClick();
        }

        /// <summary>
        /// An exception thrown by OnAccept surfaces wrapped in a TargetInvocationException, as with
        /// any reflected Invoke.
        /// </summary>
        private static void Accept(ConfigurationControl page) =>
            typeof(ConfigurationControl).GetMethod("OnAccept", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, null);

        private static void RunOnPage(Action<ConfigurationControl, ObjectBroker, List<string>> act, Action<ObjectBroker> check)
        {
            Sta.Run(() =>
            {
                string dir = Path.Combine(Path.GetTempPath(), "uap130_" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                string wiring = Path.Combine(dir, "wiring.xml");
                File.WriteAllText(wiring, $"<objects><object id='Permissions' type='{typeof(NoRestrictions).FullName}, Ixdalin.Tests'/>"
                    + "<object id='CommandMgr' type='Ixdalin.HostApplication.Api.CommandMgr, Ixdalin.HostApplication.Api'/>"
                    + $"<object id='GuiApplication' type='{typeof(Ixdalin.Tests.OperatorClientPlugins.TestGuiApplication).FullName}, Ixdalin.Tests'/>"
                    + $"<object id='SessionContextAccessor' type='{typeof(AdminSession).FullName}, Ixdalin.Tests'/>"
                    + "<object id='FilterFactory' type='Ixdalin.Vms.Filter.FilterFactory, Ixdalin.Vms.Filter'/>"
                    + "<object id='FilterTextBoxRecentList' type='System.Collections.Generic.List`1[[System.String]], mscorlib'/></objects>");
                // Pushed as a new context on the stacked provider, so the page's lookups find the
                // objects named above.
                ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });
                // Kept so the finally block can put the process-wide access back for later tests.
                IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
                string file = Path.Combine(dir, "elements.gartevo");
                var messages = new List<string>();
                using (var storage = new StorageManager(new FileStorage()))
                {
                    storage.Open(file);
                    using (var broker = new ObjectBroker(storage))
                    {
                        UserMaker.AddAnna(broker);
                        // The schedule package is installed and persisted in a transaction of its
                        // own, so its objects are in the file before the page opens.
                        broker.Transaction.Begin();
                        new SchedulePackage().Install(broker);
                        broker.Transaction.Persist();
                        // From here on, every repository lookup, including AdminSession's, goes
                        // through the StoringAccess proxy over this broker and storage.
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new StoringAccess(broker, storage).GetTransparentProxy());
                        EventHandler closeMessage = (s, e) =>
                        {
                            // ToList copies the matches first, because Close removes a box from
                            // OpenForms while the list is being walked.
                            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                            {
                                // The text comes from the box's non-public msgbox_text field.
                                messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                                box.Close();
                            }
                        };
                        Application.Idle += closeMessage;
                        try
                        {
                            string list = Path.Combine(dir, "ConfigClientPlugins.xml");
                            // The list names only the user access assembly in the test's base
                            // directory, so loading it publishes that extension's pages.
                            File.WriteAllText(list, "<PlugIns><PlugIn Assembly=\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Ixdalin.Vms.Config.UserAccessManagement.dll") + "\" /></PlugIns>");
                            var loader = new XmlBatchLoader();
                            loader.Load(list);
                            // Last picks the most recently published page of that name in the
                            // static list.
                            var page = Ixdalin.Vms.Config.Core.EntryPoint.ConfigurationControls.Last(c => c.Name == "UserAccessControl");
                            using (var form = new Form())
                            {
                                form.Controls.Add(page);
                                form.Show();
                                // Activate is non-public and is called with a single null argument
                                // after the form is shown, so the page's controls exist on screen.
                                typeof(ConfigurationControl).GetMethod("Activate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { null });
                                act(page, broker, messages);
                                // Removed before the form is disposed, because disposing a form
                                // also disposes its child controls.
                                form.Controls.Remove(page);
                            }
                            loader.Unload();
                        }
                        finally
                        {
                            // Runs even when act throws, so neither the Idle handler nor the
                            // repository override outlives this run.
                            Application.Idle -= closeMessage;
                            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                        }
                    }
                }
                // The first broker and storage are disposed by now, so reopening the file shows
                // only what was persisted.
                using (var storage = new StorageManager(new FileStorage()))
                {
                    storage.Open(file);
                    using (var saved = new ObjectBroker(storage))
                    {
                        saved.Transaction.Begin();
                        check(saved);
                    }
                }
                // Reached only when everything above succeeded.
                Directory.Delete(dir, true);
            });
        }
    }
}
