using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks;
using Ixdalin.Vms.ConfigWizard.Pages.UserAccounts;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Devices;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.EventsAlarms;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.LogicalTree;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Recording;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.UserAccess;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Users;
using Xunit;

namespace Ixdalin.Tests.ConfigWizard
{
    /// <summary>A configuration whose user access holds one user group (no configuration API implementation builds yet).</summary>
    public class OneGroupConfiguration : IConfigurationContext, IUserAccessManagement, IUserGroupRoot, IUserGroup
    {
        public readonly List<IUser> Users = new List<IUser>();

        public IUserAccessManagement UserAccessManagement => this;
        public IUserGroupRoot UserGroupRoot => this;
        public IEnumerable<IUserGroupBase> GetUserGroups(Func<IUserGroupBase, bool> predicate) => new IUserGroupBase[] { this }.Where(predicate);
        public UserGroupType UserGroupType => UserGroupType.None;
        public string DisplayName => "Operators";
        public string Description { get; set; }
        public IEnumerable<IUser> GetAllUser() => Users;

        public IUser CreateUser(string logonName, string fullName, string description)
        {
            var user = new User { LogonName = logonName };
            Users.Add(user);
            return user;
        }

        public void Open() { }
        public bool IsOpen() => true;
        public void Close() { }
        public void Save() { }
        public IDeviceManagement DeviceManagement => null;
        public IEventAlarmManagement EventAlarmManagement => null;
        public ILogicalTreeManagement LogicalTreeManagement => null;
        public IRecordingManagement RecordingManagement => null;
        public ISystemSettingsManagement SystemSettingsManagement => null;

        public class User : IUser
        {
            public string LogonName { get; set; }
            public bool HasNewLogonPassword => false;
            public string NewLogonPassword => null;
        }
    }

    public class UserAccountsPageTests
    {
        /// <summary>
        /// The user accounts page, managed by its manager, selects the configuration's user group; its add-user dialog
        /// creates the user entered in that group and closes; a user that must use a complex password and has none
        /// makes the page invalid.
        /// </summary>
        [Fact]
        public void TheAddUserDialogCreatesTheUserInTheSelectedGroupAndAComplexPasswordUserWithoutOneIsInvalid()
        {
            var configuration = new OneGroupConfiguration();
            var proxyInfo = new ConfigWizardCentralServerProxyInfo { Credentials = new PasswordUserCredentials("admin", string.Empty) };
            var page = new UserAccountsViewModel();
            var dialog = new AddNewUserViewModel(null, proxyInfo);
            new UserAccountsManager(page, dialog, configuration, proxyInfo, null).ManagePage();

            page.AddUserCommand.Execute(null);
            Assert.Same(dialog, page.PopUpDialog);
            dialog.LogOn = "operator1";
            dialog.Accept.Execute(null);

            Assert.Equal("operator1", configuration.Users.Single().LogonName);
            Assert.Null(page.PopUpDialog);
            UserViewModel user = page.UserGroupRoots.Single().UserGroups.Single().Users.Single();
            Assert.True(page.IsValid);
            user.UseComplexPassword = true;
            Assert.False(page.IsValid);
            Assert.True(page.ShowErrorMessage);
        }
    }
}
