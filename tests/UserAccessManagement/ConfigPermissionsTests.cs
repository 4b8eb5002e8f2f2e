/*
 * Drives the user access management permission model and its tree over a file-backed object
 * repository, reaching the assembly's non-public types through reflection. Model builds the
 * ConfigPermissionsModel for a group from its permissions directive, and Tree fills an UltraTree
 * from the model's node provider. Ticking a node and calling UpdatePermission therefore writes
 * into the directive that the broker saves. One test saves a group with a ticked permission, sees
 * a same-named group refused, and reads the file back. The other test checks that an enforced
 * check state overrides the stored value and raises ModelDataChanged.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Ixdalin.Tests.Authentication;
using Ixdalin.Vms.Shared.Cryptography;
using ObjectRepository;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using Xunit;

namespace Ixdalin.Tests.UserAccessManagement
{
    /// <summary>
    /// 130's config permissions model and tree (ConfigPermissionsModel, ConfigPermissionDtoTreeBuilder, PermissionDtoNode)
    /// over a user group of a configuration file: a permission ticked in the tree is saved with the group and its user.
    /// </summary>
    public class ConfigPermissionsTests : IDisposable
    {
        /// <summary>
        /// The assembly is loaded by name when the class is first used, so if it is missing, every
        /// test here fails with a type initialization error.
        /// </summary>
        private static readonly Assembly Uam = Assembly.Load("Ixdalin.Vms.Config.UserAccessManagement");
        private readonly string file = Path.Combine(Path.GetTempPath(), "uam130_" + Guid.NewGuid().ToString("N") + ".gartevo");

        public void Dispose() => File.Delete(file);

        /// <summary>
        /// Looks up the type by its name under the assembly's root namespace, throwing if it is
        /// absent, and runs a public or non-public constructor that fits args.
        /// </summary>
        private static object New(string type, params object[] args) =>
            Activator.CreateInstance(Uam.GetType("Ixdalin.Vms.Config.UserAccessManagement." + type, true), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, args, null);

        /// <summary>
        /// The overload is chosen from the runtime types of args, so a null argument throws
        /// NullReferenceException at a.GetType().
        /// </summary>
        private static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(target, args);

        private static object Get(object target, string property) =>
            target.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

        /// <summary>The model the user access page builds for a group (UserAccessModelProvider.GetConfigPermissionsModel).</summary>
        private static object Model(ObjectBroker broker, UserGroupBaseDataObject group)
        {
            // The model and the DTO both wrap the group's stored directive, so a permission
            // changed through the model is what the broker commits.
            ConfigPermissionsDirectiveObject directive = Helper.GetConfigPermissionsDirectives(broker, group);
            object dto = New("DataTransferObjectLayer.UserGroupDto", group, New("DataTransferObjectLayer.ConfigPermissionsDirectiveDto", directive));
            return New("ConfigPermissions.ConfigPermissionsModel", dto, directive);
        }

        private static UltraTree Tree(object model)
        {
            var tree = new UltraTree();
            Call(New("ConfigPermissions.ConfigPermissionDtoTreeBuilder", Get(model, "ConfigPermissionNodeProvider")), "BuildTree", tree);
            return tree;
        }

        [Fact]
        public void AGroupWithAUserAndATickedPermissionIsSavedAndReadBackAndASecondGroupOfThatNameIsRefused()
        {
            Sta.Run(() =>
            {
                using (var storage = new StorageManager(new FileStorage()))
                {
                    storage.Open(file);
                    using (var broker = new ObjectBroker(storage))
                    {
                        UserMaker.AddAnna(broker);
                        broker.Transaction.Begin();
                        var group = new UserGroupDataObject();
                        Helper.InitUserGroup(broker, "Operators", group);
                        broker[typeof(UserGroupRootDataObject)].GetFirst<UserGroupRootDataObject>().UserGroups.Add(group);
                        var hashEngine = HashEngineFactory.Create(new HashParametersInput(keyDerivationFunction: "PBKDF2", hashAlgorithmName: HashAlgorithmName.SHA256));
                        Helper.CreateAndAddUser("bob", group, hashEngine, "Secret-2");

                        object model = Model(broker, group);
                        Assert.False((bool)Get(model, "HasPermissionConfigureUsers"));
                        // Nodes are keyed by group and caption, so
                        // Nodes["UserGroups"].Nodes["Configure users"] finds a single permission.
                        UltraTreeNode node = Tree(model).Nodes["UserGroups"].Nodes["Configure users"];
                        node.CheckedState = CheckState.Checked;
                        // Setting CheckedState alone changes only the tree. UpdatePermission
                        // copies that state into the model, as the false before and the true after
                        // show.
                        Call(node, "UpdatePermission");
                        Assert.True((bool)Get(model, "HasPermissionConfigureUsers"));
                        broker.Transaction.Commit();

                        broker.Transaction.Begin();
                        var twin = new UserGroupDataObject();
                        Helper.InitUserGroup(broker, "Operators", twin);
                        // Record.Exception catches whatever Add or Commit throws, so the test
                        // holds whichever of the two refuses the duplicate display name.
                        Exception refused = Record.Exception(() =>
                        {
                            broker[typeof(UserGroupRootDataObject)].GetFirst<UserGroupRootDataObject>().UserGroups.Add(twin);
                            broker.Transaction.Commit();
                        });
                        Assert.IsType<UniqueException>(refused);
                        Assert.Equal("unhandled unique violation!", refused.Message);
                    }
                }

                // A new storage manager and broker on the same file see only what the first commit
                // wrote.
                using (var storage = new StorageManager(new FileStorage()))
                {
                    storage.Open(file);
                    using (var broker = new ObjectBroker(storage))
                    {
                        broker.Transaction.Begin();
                        UserGroupDataObject read = broker[typeof(UserGroupDataObject)].Cast<UserGroupDataObject>().Single(g => g.DisplayName == "Operators");
                        Assert.Equal(new[] { "bob" }, read.Users.Cast<UserDataObject>().Select(u => u.LoginName));
                        object model = Model(broker, read);
                        Assert.True((bool)Get(model, "HasPermissionConfigureUsers"));
                        // Only the ticked permission was stored, and its sibling stays off.
                        Assert.False((bool)Get(model, "HasPermissionConfigureUserGroups"));
                        UltraTreeNode node = Tree(model).Nodes["UserGroups"].Nodes["Configure users"];
                        // InitializePermissions works in the opposite direction to
                        // UpdatePermission: it sets the node's check state from the stored
                        // permission.
                        Call(node, "InitializePermissions");
                        Assert.Equal(CheckState.Checked, node.CheckedState);
                    }
                }
            });
        }

        [Fact]
        public void AnEnforcedCheckStateRewritesADisagreeingPermissionAndTellsTheModelsSubscribers()
        {
            Sta.Run(() =>
            {
                using (var storage = new StorageManager(new FileStorage()))
                {
                    storage.Open(file);
                    using (var broker = new ObjectBroker(storage))
                    {
                        UserMaker.AddAnna(broker);
                        broker.Transaction.Begin();
                        var group = broker[typeof(UserGroupAdminDataObject)].GetFirst<UserGroupAdminDataObject>();
                        ConfigPermissionsDirectiveObject directive = Helper.GetConfigPermissionsDirectives(broker, group);
                        // The stored value is set to disagree with the Checked state that is
                        // enforced below.
                        directive.ShowOptions = false;
                        object model = Model(broker, group);
                        object originator = null;
                        Action<object, EventArgs> handler = (sender, e) => originator = Call(e, "GetOriginator");
                        EventInfo changed = model.GetType().GetEvent("ModelDataChanged");
                        // The event's handler type is known only at run time, so a delegate of
                        // that type is made from the lambda's target and method. The lambda
                        // records the originator of the event arguments.
                        changed.AddEventHandler(model, Delegate.CreateDelegate(changed.EventHandlerType, handler.Target, handler.Method));

                        UltraTreeNode node = Tree(model).Nodes["Commands"].Nodes["Show options"];
                        // EnforcedCheckState is non-public and nullable, so the value is boxed as
                        // CheckState? before SetValue.
                        node.GetType().GetProperty("EnforcedCheckState", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(node, (CheckState?)CheckState.Checked);
                        Call(node, "InitializePermissions");

                        Assert.True(directive.ShowOptions);
                        Assert.True(node.Enabled);
                        Assert.Same(node, originator);
                    }
                }
            });
        }
    }
}
