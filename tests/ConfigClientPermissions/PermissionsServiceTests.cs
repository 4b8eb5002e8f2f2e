using System;
using System.Collections;
using System.IO;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.Authentication;
using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions.Imp;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using Ixdalin.Vms.Core;
using ObjectRepository;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Types;
using Xunit;

namespace Ixdalin.Tests.ConfigClientPermissions
{
    /// <summary>
    /// The config client's permission service (038) on a configuration whose logged-on user's group (from the session
    /// context, as the server's user authentication fills it) has a config permissions directive.
    /// </summary>
    public class PermissionsServiceTests
    {
        /// <summary>The session of a user of the group <see cref="Group"/>.</summary>
        public sealed class GroupSession : ISessionContextAccessor
        {
            public static ObjectId Group;

            public Hashtable GetSessionContext()
            {
                return new Hashtable { { "PermissionGroupId", Group } };
            }
        }

        [Fact]
        public void Areas_are_restricted_by_the_config_permissions_directive_of_the_users_group()
        {
            string dir = Path.Combine(Path.GetTempPath(), "perm038_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string wiring = Path.Combine(dir, "wiring.xml");
            File.WriteAllText(wiring, "<objects><object id=\"Session\" type=\"" + typeof(GroupSession).AssemblyQualifiedName + "\" /></objects>");
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(Path.Combine(dir, "elements.gartevo"));
                using (var broker = new ObjectBroker(storage))
                {
                    UserMaker.AddAnna(broker);
                    broker.Transaction.Begin();
                    var group = broker[typeof(UserGroupAdminDataObject)].GetFirst<UserGroupAdminDataObject>();
                    GroupSession.Group = DataObject.GetObjectId(group);
                    var directive = broker[typeof(ConfigPermissionsDirectiveObject)].Filter("Target", group).GetFirst<ConfigPermissionsDirectiveObject>();
                    Assert.False(new PermissionsService(broker).IsRestricted(AreasEnum.IpPasswordArea));
                    directive.Initialize(false);
                    directive.ChangeSnmpSettings = true;
                    var service = new PermissionsService(broker);
                    Assert.False(service.IsRestricted(AreasEnum.SnmpSettingsForm));
                    Assert.True(service.IsRestricted(AreasEnum.IpPasswordArea));
                    Assert.False(service.IsRestricted(AreasEnum.NONE));
                }
            }
            Directory.Delete(dir, true);
        }
    }
}
