/*
 * Builds a small configuration in a temp repository file: the admin user, one 1x1 monitor group on
 * a decoder channel, and an encoder with one camera. It then starts the wired server with only
 * user authentication and the AMG component. The Access proxy makes repository access calls return
 * the test broker, so the wired services read this configuration. After a user logs on for the
 * current thread, the test shows the camera on logical number 7 and checks the reported
 * connection. It checks that number 8 fails, then waits until the decoder device holds a
 * connect-to value.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Xml.Linq;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.Authentication;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Core.AmgInterface;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.SystemSettings;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Vcs.RcpPlus;
using Xunit;

namespace Ixdalin.Tests.Amg
{
    /// <summary>
    /// The AMG server component as P1's wiring builds and starts it (its coordinator cut to the user authentication
    /// and the AMG), on a configuration with a 1x1 monitor group whose monitor is a VCS decoder (an RCP+ stand-in
    /// device) with one pane of logical number 7, a camera, and the admin user "anna" authorized for the decoder.
    /// </summary>
    public class AmgServerComponentTests : IDisposable
    {
        /// <summary>The repository access of P1's wiring: the test's broker as latest and current configuration.</summary>
        internal sealed class Access : RealProxy
        {
            private readonly ObjectBroker broker;

            public Access(ObjectBroker broker) : base(typeof(IObjectRepositoryAccess)) { this.broker = broker; }

            /// <summary>
            /// Answers by the called method's return type: a type the broker satisfies gets the
            /// broker, Database gets a new file-backed Database, and any other type gets null. No
            /// arguments are inspected.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var type = ((MethodInfo)call.MethodBase).ReturnType;
                object result = type.IsInstanceOfType(broker) ? broker : type == typeof(Database) ? new Database(new FileStorage()) : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        private readonly string file = Path.Combine(Path.GetTempPath(), "amg175_" + Guid.NewGuid().ToString("N") + ".gartevo");

        public void Dispose()
        {
            File.Delete(file);
        }

        [Fact]
        public void ALoggedOnUserShowsACameraOnAMonitorOfTheGroupAndTheDecoderConnectsToIt()
        {
            // Registered before anything connects, under the same address the decoder object is
            // given below, so decoder calls reach this device.
            StandInRcpDevice decoderDevice = StandInRcpDevices.Add("decoder.amg.server");
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var broker = new ObjectBroker(storage))
                {
                    global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
                    // The user is added before the transaction below begins.
                    UserMaker.AddAnna(broker);
                    broker.Transaction.Begin();
                    new AnalogMonitorPackage().Install(broker);
                    new SystemSettingsPackage().Install(broker);
                    var decoder = new VcsDecoderDeviceDataObject { DisplayName = "Decoder", NetworkAddress = "decoder.amg.server" };
                    broker.Add(decoder);
                    var channel = new VcsDecoderChannelDataObject { Parent = decoder, DisplayName = "Monitor 1", MonitorNumber = 1 };
                    broker.Add(channel);
                    // Pane 0 gets logical number 7, the number ShowLiveCam is called with later.
                    channel.Panes.Add(new DecoderPaneDataObject(0, 7, Guid.Empty));
                    // The returned grid is indexed by row and column; its single cell is bound to
                    // the decoder channel.
                    AnalogMonitorGroupDataObject.CreateDefaultAmg(broker, 1, 1, "Wall")[0, 0].DecoderChannel = channel;
                    var encoder = new AnyEncoderDataObject { DisplayName = "Encoder", NetworkAddress = "127.0.0.1" };
                    broker.Add(encoder);
                    var camera = new AnyCameraDataObject(encoder, "Entrance") { VideoInputNumber = 1 };
                    broker.Add(camera);
                    // The admin user group gets authorization on the channel.
                    broker[typeof(UserGroupAdminDataObject)].GetFirst<UserGroupAdminDataObject>().AddAuthorization(channel);
                    broker.Transaction.Commit();
                    // After the commit a new transaction is opened and left open while the
                    // services run.
                    broker.Transaction.Begin();

                    IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new Access(broker).GetTransparentProxy());
                    var wiring = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "CentralServer.xml"));
                    wiring.Root.Elements().First(e => (string)e.Attribute("id") == "StartCoordinator").Element("constructor-arg")
                        .SetAttributeValue("value", "UserAuthenticationService;AmgServerComponent");
                    string wiringFile = file + ".xml";
                    wiring.Save(wiringFile);
                    ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { wiringFile });
                    var coordinator = ServiceProvider.GetObject<IStartCoordinator>();
                    coordinator.PerformInit();
                    coordinator.PerformStartup();
                    try
                    {
                        var authentication = ServiceProvider.GetObject<UserAuthenticationServiceBase>("UserAuthenticationService");
                        // The current thread's security context is set before authenticating.
                        authentication.LocalThreadSecurity.SetCurrentThreadSecurityContext("amg-client");
                        Assert.Equal(AuthenticationResult.Ok, authentication.Authenticate(new PasswordUserCredentials("anna", UserMaker.Password), AuthApplicationType.ManagementClient));
                        var amg = ServiceProvider.GetObject<IAmgServerComponent>("AmgServerComponent");
                        // A camera id pairs the repository object id with the broker's server id.
                        var cameraId = new InstanceId(camera.DataObjectId, broker.ServerId);

                        Assert.Equal(AmgShowLiveResult.Ok, amg.ShowLiveCam(cameraId, 7));
                        Assert.Equal(cameraId, amg.GetConnectedCamera(7));
                        // No pane has logical number 8, so showing there returns ShowCameraFailed.
                        Assert.Equal(AmgShowLiveResult.ShowCameraFailed, amg.ShowLiveCam(cameraId, 8));
                        // The decoder's connect value is polled every 100 ms for up to 100 rounds
                        // (10 s); only the assert after the loop decides the outcome.
                        for (int i = 0; i < 100 && decoderDevice.GetValue((OpCode)SequencerOpCodes.ConfConnectTo, 1) == null; i++)
                        {
                            Thread.Sleep(100);
                        }
                        Assert.NotNull(decoderDevice.GetValue((OpCode)SequencerOpCodes.ConfConnectTo, 1));
                    }
                    finally
                    {
                        coordinator.PerformShutdown();
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                        // The wiring copy is deleted here because Dispose deletes only the
                        // repository file.
                        File.Delete(wiringFile);
                    }
                }
            }
        }
    }
}
