/*
 * Checks the device configuration service, fetched from the client's ComponentWiring, on a
 * repository holding VRMs, encoders and cameras. The tests cover which recorders a camera is
 * played from, which account each recorder is reached with for a user group, and which encoder
 * stream is used live. LogOn gives the container a fixed permission group through its static
 * Instance, which the bootstrap context names as the factory method. The helpers Add, Camera and
 * Group create data objects directly in the broker's open transaction, and the tests then query
 * the service about them.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.DataAccess;
using Ixdalin.Tests.OperatorClientPlugins;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.DeviceApi
{
    /// <summary>What the log-on gives: the user's group.</summary>
    public class LogOn : IPermissionGroupProvider
    {
        /// <summary>
        /// Static, so it is the same for every test in the process. No user group with this id is
        /// ever added to the repository.
        /// </summary>
        public static readonly Guid Group = Guid.NewGuid();
        /// <summary>
        /// The bootstrap's factory-method='Instance' makes the container hand out this single
        /// object.
        /// </summary>
        public static LogOn Instance { get; } = new LogOn();
        public Guid GetPermissionGroupIdForLoggedOnUser() => Group;
    }

    /// <summary>The device API (002) as 243's ComponentWiring (DeviceApi.xml) makes it, on a configuration with VRMs.</summary>
    public class DeviceConfigurationServiceTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "deviceapi-" + Guid.NewGuid().ToString("N"));
        private readonly IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
        private readonly StorageManager storage = new StorageManager(new FileStorage());
        private readonly ObjectBroker broker;
        /// <summary>
        /// Fetched once per test instance, after both contexts are pushed.
        /// </summary>
        private readonly IDeviceConfigurationService service;

        public DeviceConfigurationServiceTests()
        {
            Directory.CreateDirectory(dir);
            // The VCS encoder and camera types the tests create come from the package assemblies
            // registered here, before the core packages.
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(global::ObjectRepository.Packages.Allegiant.AllegiantPackage).Assembly);
            RegisterCorePackages.Register();
            storage.Open(Path.Combine(dir, "elements.gartevo"));
            broker = new ObjectBroker(storage);
            broker.Transaction.Begin();
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());

            // This file is placed in the temp root rather than in the test directory, so it is
            // removed explicitly once the contexts are pushed.
            string bootstrap = Path.Combine(Path.GetTempPath(), "bootstrap-" + Guid.NewGuid() + ".xml");
            File.WriteAllText(bootstrap, $"<objects><object id='GuiApplication' type='{typeof(TestGuiApplication).FullName}, Ixdalin.Tests'/>"
                + $"<object id='PermissionGroupProvider' type='{typeof(LogOn).FullName}, Ixdalin.Tests' factory-method='Instance'/></objects>");
            var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../AppData/Client/OpClient/ApplicationWiring/Nvr/OpClientOnly.config") };
            var section = (WiringConfigSection)System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None).GetSection("WiringDef");
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(new[] { bootstrap });
            // Only the bootstrap and ComponentWiring contexts are stacked. The logged-on group
            // comes from the bootstrap's LogOn object.
            provider.PushContext(section.ObjectDefinitions("ComponentWiring", Condition.Allways));
            // The file is deleted right after the pushes, so the test depends on both contexts
            // having read it by then.
            File.Delete(bootstrap);
            service = ServiceProvider.GetObject<IDeviceConfigurationService>("DeviceConfigurationService");
        }

        public void Dispose()
        {
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
            broker.Dispose();
            storage.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Each call adds a new encoder, then a camera built on that encoder, all named "Gate".
        /// Either parent VRM may be null to model an encoder with only one recorder.
        /// </summary>
        private ICamera Camera(VrmDataObject primary, SecondaryVrmDataObject secondary)
        {
            var encoder = new VcsEncoderDeviceDataObject { PrimaryParent = primary, SecondaryParent = secondary };
            broker.Add(encoder);
            var camera = new VcsCameraDataObject(encoder) { DisplayName = "Gate" };
            broker.Add(camera);
            return camera;
        }

        /// <summary>
        /// Returns its argument, so an object can be created and added to the broker in one
        /// expression.
        /// </summary>
        private T Add<T>(T dataObject) where T : DataObject
        {
            broker.Add(dataObject);
            return dataObject;
        }

        [Fact]
        public void APlaybackCameraIsPlayedFromItsVrmWithTheAccountOfTheLoggedOnUsersGroupAndItsSecondaryVrmFollows()
        {
            var primary = Add(new VrmDataObject("127.0.0.1", "VRM 1"));
            var secondary = Add(new SecondaryVrmDataObject("127.0.0.2", "VRM 2"));
            ICamera camera = Camera(primary, secondary);

            // The recorders are expected in order, primary first and secondary second.
            Assert.Equal(new IRecorder[] { primary, secondary }, service.GetRecorders(camera).ToArray());
            // With no group id given, the primary recorder is expected to carry the primary VRM's
            // restricted credentials.
            IRecorder recorder = service.GetRecorder(camera, BvipPlaybackMode.PrimaryRecorder);
            Assert.Equal(((IRecorder)primary).ID, recorder.ID);
            Assert.Equal(primary.RestrictedUserCredentials.UserName, recorder.Credentials.UserName);
            Assert.Equal(primary.RestrictedUserCredentials.Password, recorder.Credentials.Password);
            Assert.Equal(((IRecorder)secondary).ID, service.GetRecorder(camera, BvipPlaybackMode.SecondaryRecorder).ID);
        }

        [Fact]
        public void AGroupThatMayRestrictVideoReachesAVrmWithItsUnrestrictedAccountAnotherWithItsRestrictedOne()
        {
            // The VRM's own user name and password are set here; the final assertion expects
            // exactly these once standard-credential logon is switched on.
            var vrm = Add(new VrmDataObject("127.0.0.1", "VRM 1") { UserName = "srvadmin", Password = "own" });
            ICamera camera = Camera(vrm, null);
            UserGroupDataObject guards = Group("Guards"), operators = Group("Operators");
            // Only Guards may see unrestricted video. Operators keep the default directives.
            Helper.GetUserGroupDirectives(broker, guards).UnrestrictVideo = true;
            // Every query passes the group's id explicitly, so the answer depends only on that
            // group's directives.
            NetworkCredential Account(UserGroupDataObject group) => service.GetRecorder(camera, BvipPlaybackMode.PrimaryRecorder, group.DataObjectId).Credentials;

            // Joining name and password with ":" compares both parts in one assertion. Guards are
            // expected to get the unrestricted user and its password.
            Assert.Equal(vrm.UnrestrictedUserCredentials.UserName + ":" + vrm.PasswordForUnrestrictedUser, Account(guards).UserName + ":" + Account(guards).Password);
            Assert.Equal(vrm.RestrictedUserCredentials.UserName + ":" + vrm.PasswordForRestrictedUser, Account(operators).UserName + ":" + Account(operators).Password);
            // Once set, the same Guards query is expected to return the credentials stored on the
            // VRM instead of the unrestricted account.
            vrm.NeedsLogonWithStandardCredentials = true;
            Assert.Equal("srvadmin:own", Account(guards).UserName + ":" + Account(guards).Password);
        }

        private UserGroupDataObject Group(string name)
        {
            // The group is added to the broker before Helper initialises it under the given name.
            var group = Add(new UserGroupDataObject());
            Helper.InitUserGroup(broker, name, group);
            return group;
        }

        [Fact]
        public void AnEncoderWithOnlyASecondaryVrmIsPlayedFromItAndAVrmWithoutFailoverHasNoFailoverRecorder()
        {
            var secondary = Add(new SecondaryVrmDataObject("127.0.0.2", "VRM 2"));
            ICamera camera = Camera(null, secondary);

            // With no primary VRM, the single-argument GetRecorder is expected to return the
            // secondary VRM object itself, which is why reference identity is checked.
            Assert.Same(secondary, service.GetRecorder(camera));
            // Neither the secondary-only encoder (for Failover2) nor an encoder with only a
            // primary VRM (for Failover) is expected to have a failover recorder.
            Assert.False(service.HasRecorder(camera, BvipPlaybackMode.Failover2));
            Assert.False(service.HasRecorder(Camera(Add(new VrmDataObject("127.0.0.1", "VRM 1")), null), BvipPlaybackMode.Failover));
        }

        [Fact]
        public void ALiveCameraSetToStreamTwoIsShownAndPreAlarmRecordedFromStreamTwoUnlessItsEncoderHasOneStream()
        {
            var encoder = Add(new VcsEncoderDeviceDataObject { NumEncoderStreams = 2 });
            var camera = Add(new VcsCameraDataObject(encoder) { LiveStream = LiveStreamEnum.Stream2 });
            // The same configuration object is read before and after the encoder changes, so it is
            // expected to read the encoder's stream count each time it is called.
            IEncoderStreamConfiguration streams = service.EncoderStreamConfiguration;

            Assert.Equal(2, streams.WorkstationLiveEncoderNumber(camera).StreamNumber);
            Assert.Equal(2, streams.PreAlarmEncoderNumber(camera));
            // With only one stream, the camera's Stream2 setting is expected to fall back to
            // stream 1 for live view.
            encoder.NumEncoderStreams = 1;
            Assert.Equal(1, streams.WorkstationLiveEncoderNumber(camera).StreamNumber);
        }
    }
}
