using System;
using System.IO;
using System.Linq;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
using Ixdalin.Vms.ConfigWizard.Pages.UserAccounts;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.UserAccess;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.TypeSystem;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.ConfigWizard
{
    public partial class WizardDomain
    {
        /// <summary>
        /// On a repository file holding the user groups the user management package installs, logged on as Admin:
        /// runs the page managing task on the wizard's ComponentWiring, selects the operator group on the user accounts
        /// page and adds a user through its dialog, then commits. Returns the task's success, whether the page shows
        /// the repository's groups, the page's validity before and after the new user is set to need a complex
        /// password, whether the dialog closed, and the users the file then holds ("admin group?/login/full name").
        /// </summary>
        public string[] AddUserOnTheUserAccountsPage(string file, string logOn, string fullName)
        {
            RegisterCorePackages.Register();
            TypeManager.RegisterPackages(typeof(AllegiantPackage).Assembly);
            IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            string[] shown;
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    new UserManagementPackage().Install(broker);
                    new global::ObjectRepository.Packages.SystemSettings.SystemSettingsPackage().Install(broker);
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
                    new System.Windows.Application();
                    var wiring = GartevoConfigurationManager.GetSection<WiringConfigSection>("WiringDef");
                    var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
                    provider.PushContext(wiring.ObjectDefinitions("Bootstrap", Condition.Allways));
                    provider.PushContext(wiring.ObjectDefinitions("Authentication", Condition.Allways));
                    ServiceProvider.GetObject<ConfigWizardCentralServerProxyInfo>("CentralServerProxyInfo").Credentials = new PasswordUserCredentials("Admin", string.Empty);
                    bool managed = false;
                    var task = new ManageWizardPagesTask();
                    task.Done += (s, e) => managed = e.TaskResult.Succeeded;
                    task.Run();

                    var page = ServiceProvider.GetObject<UserAccountsViewModel>("UserAccountsViewModel");
                    var groups = page.UserGroupRoots.Single().UserGroups;
                    var repositoryGroups = broker[typeof(UserGroupRootDataObject)].GetFirst<UserGroupRootDataObject>().UserGroups.Cast<UserGroupBaseDataObject>().Select(g => g.DisplayName);
                    string group = broker[typeof(UserGroupOperatorDataObject)].GetFirst<UserGroupOperatorDataObject>().DisplayName;
                    page.SelectedObject = groups.Single(g => g.ToString() == group);
                    page.AddUserCommand.Execute(null);
                    var dialog = (AddNewUserViewModel)page.PopUpDialog;
                    dialog.LogOn = logOn;
                    dialog.FullName = fullName;
                    dialog.Accept.Execute(null);
                    bool validBefore = page.IsValid;
                    page.UserGroupRoots.Single().UserGroups.Single(g => g.ToString() == group).Users.Single(u => u.ToString() == logOn).UseComplexPassword = true;
                    shown = new[] { managed.ToString(), groups.Select(g => g.ToString()).SequenceEqual(repositoryGroups).ToString(), validBefore + "/" + page.IsValid, (page.PopUpDialog == null).ToString() };
                    broker.Transaction.Commit();
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                }
            }

            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var broker = new ObjectBroker(storage))
                using (broker.Transaction.Begin())
                {
                    var users = broker[typeof(UserDataObject)].Cast<UserDataObject>()
                        .Select(u => (u.UserGroup is UserGroupAdminDataObject) + "/" + u.LoginName + "/" + u.FullName).OrderBy(u => u);
                    return shown.Concat(users).ToArray();
                }
            }
        }
    }

    public class UserAccountsPageTests
    {
        /// <summary>
        /// The user accounts page, as the wizard's ComponentWiring makes and manages it on the configuration API (162),
        /// shows the configuration's user groups; its add-user dialog creates the user entered in the selected group of
        /// the repository and closes; a user that must use a complex password and has none makes the page invalid.
        /// </summary>
        [Fact]
        public void TheAddUserDialogCreatesTheUserInTheSelectedGroupOfTheRepository()
        {
            string file = Path.Combine(Path.GetTempPath(), "cw140_" + Guid.NewGuid().ToString("N") + ".gartevo");
            var domain = WizardDomain.Create(config => config);

            string[] shown = domain.AddUserOnTheUserAccountsPage(file, "operator1", "Olga Operator");

            Assert.Equal(new[] { "True", "True", "True/False", "True", "False/operator1/Olga Operator", "True/Admin/" }, shown);
        }

        /// <summary>
        /// The configuration API hands out one item per data object while it stays open, so the wizard's pages share
        /// them; the groups the system makes are of kind None (the page's), a group made in the configuration is Normal
        /// (the save task's); after Close and Open (as the save task reopens it) it hands out new items.
        /// </summary>
        [Fact]
        public void TheConfigurationApiKeepsOneItemPerGroupUntilItIsReopened()
        {
            RegisterCorePackages.Register();
            TypeManager.RegisterPackages(typeof(AllegiantPackage).Assembly);
            IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(Path.Combine(Path.GetTempPath(), "cw162_" + Guid.NewGuid().ToString("N") + ".gartevo"));
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    new UserManagementPackage().Install(broker);
                    new global::ObjectRepository.Packages.SystemSettings.SystemSettingsPackage().Install(broker);
                    var guards = new UserGroupDataObject();
                    Helper.InitUserGroup(broker, "Guards", guards);
                    broker[typeof(UserGroupRootDataObject)].GetFirst<UserGroupRootDataObject>().UserGroups.Add(guards);
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
                    try
                    {
                        var context = new ConfigurationContext();
                        var none = context.UserAccessManagement.UserGroupRoot.GetUserGroups(g => g.UserGroupType == UserGroupType.None).ToList();
                        var normal = context.UserAccessManagement.UserGroupRoot.GetUserGroups(g => g.UserGroupType == UserGroupType.Normal).Cast<IUserGroup>().ToList();

                        Assert.Equal(2, none.Count);
                        Assert.Equal("Guards", normal.Single().DisplayName);
                        Assert.Equal(none, context.UserAccessManagement.UserGroupRoot.GetUserGroups(g => g.UserGroupType == UserGroupType.None));
                        context.Close();
                        Assert.False(context.IsOpen());
                        context.Open();
                        Assert.NotSame(normal.Single(), context.UserAccessManagement.UserGroupRoot.GetUserGroups(g => g.UserGroupType == UserGroupType.Normal).Single());
                    }
                    finally
                    {
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                    }
                }
            }
        }
    }
}
