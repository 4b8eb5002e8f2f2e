/*
 * Checks that the permission service answers from the directive of the logged-on user's group. A
 * wiring file registers Session, whose parameterless constructor hands the static Broker to its
 * base, and a non-public static login name is set by reflection. The test fills a file-backed
 * broker through UserMaker.AddAnna and points Session.Broker at it. It then asserts once before
 * and once after narrowing the group's directive. Order matters: the wiring and login name come
 * first, and Broker is set before any PermissionsService is built.
 */
using System;
using System.IO;
using System.Reflection;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.Authentication;
using Ixdalin.Vms.Client.ConfigClient.ConfigPermissions.Imp;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using ObjectRepository;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using Xunit;

namespace Ixdalin.Tests.ConfigClientPermissions
{
    /// <summary>
    /// The config client's permission service (038) on a configuration whose logged-on user's group has a config
    /// permissions directive: the group comes from P4's session context (340), found by the login name P4 logged on with.
    /// </summary>
    public class PermissionsServiceTests
    {
        /// <summary>P4's session context on the test's configuration (P4's wiring gives it the logged-on configuration).</summary>
        public sealed class Session : Ixdalin.Vms.Client.ConfigClient.Application.ConfigClientSessionContext
        {
            /// <summary>
            /// Static because the wiring gives the container no constructor arguments for Session,
            /// so the broker travels this way; it must be set before the first Session is made.
            /// </summary>
            public static ObjectBroker Broker;

            public Session() : base(Broker)
            {
            }
        }

        [Fact]
        public void Areas_are_restricted_by_the_config_permissions_directive_of_the_users_group()
        {
            // A GUID in "N" form, 32 hex digits, keeps each run's folder apart from every other.
            string dir = Path.Combine(Path.GetTempPath(), "perm038_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string wiring = Path.Combine(dir, "wiring.xml");
            File.WriteAllText(wiring, "<objects><object id=\"Session\" type=\"" + typeof(Session).AssemblyQualifiedName + "\" /></objects>");
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });
            // LoginName is non-public and static on the base type, so it is set by reflection with
            // a null target, before any Session exists.
            typeof(Session).BaseType.GetProperty("LoginName", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "anna");
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(Path.Combine(dir, "elements.gartevo"));
                using (var broker = new ObjectBroker(storage))
                {
                    UserMaker.AddAnna(broker);
                    broker.Transaction.Begin();
                    Session.Broker = broker;
                    var group = broker[typeof(UserGroupAdminDataObject)].GetFirst<UserGroupAdminDataObject>();
                    // The directive whose Target is that group; GetFirst takes the first match.
                    var directive = broker[typeof(ConfigPermissionsDirectiveObject)].Filter("Target", group).GetFirst<ConfigPermissionsDirectiveObject>();
                    Assert.False(new PermissionsService(broker).IsRestricted(AreasEnum.IpPasswordArea));
                    // Narrows the directive: after Initialize(false) only SNMP settings are
                    // switched back on. The test expects the SNMP form open, the IP/password area
                    // restricted and NONE never restricted.
                    directive.Initialize(false);
                    directive.ChangeSnmpSettings = true;
                    // A new service is built after the change rather than reusing the first one.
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
