/*
 * Checks that a dome action, made through the central server's wiring, reaches a DiBos station.
 * The test stores a DiBos recorder with one camera in a repository file and serves that broker to
 * the wiring through a proxy for IObjectRepositoryAccess. It then starts the coordinator from a
 * copy of the CentralServer wiring whose StartCoordinator takes UserAuthenticationService. Before
 * the thread's security context logs on, the provider gives no dome service; after it logs on, the
 * DiBos service's commands are read back from the station's log file. The coordinator is shut down
 * and the repository access restored in finally, and the folder is deleted in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Xml.Linq;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.Authentication;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Dome.Services;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.Dibos
{
    /// <summary>
    /// The dome services as P1's wiring provides them (looked up by IAlarmDomeServiceProvider, as the AMG sequences'
    /// dome steps do), on a configuration with a DiBos recorder over DCOM whose camera 1 is a dome of the connection
    /// manager's stand-in station, for the admin user "anna" logged on through the wired user authentication.
    /// </summary>
    public class DibosDomeTests : IDisposable
    {
        /// <summary>The repository access of P1's wiring: the test's broker as latest and current configuration.</summary>
        private sealed class Access : RealProxy
        {
            private readonly ObjectBroker broker;

            public Access(ObjectBroker broker) : base(typeof(IObjectRepositoryAccess)) { this.broker = broker; }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var type = ((MethodInfo)call.MethodBase).ReturnType;
                // A call whose return type the broker fits gets the broker; this includes object,
                // which fits anything. A Database return gets a new Database on a fresh
                // FileStorage, and every other call gets null.
                object result = type.IsInstanceOfType(broker) ? broker : type == typeof(Database) ? new Database(new FileStorage()) : null;
                // No out arguments are passed back, so only the return value reaches the caller.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>A DiBos package object (internal types) with the given property values.</summary>
        private static object New(string type, params object[] properties)
        {
            // The true argument lets Activator use a non-public constructor.
            object item = Activator.CreateInstance(Assembly.Load("ObjectRepository.Packages.Dibos").GetType("ObjectRepository.Packages.Dibos." + type), true);
            // The arguments are name/value pairs, so "DibosId", 1L sets DibosId to 1; an odd count
            // makes properties[i + 1] throw.
            for (int i = 0; i < properties.Length; i += 2)
            {
                item.GetType().GetProperty((string)properties[i]).SetValue(item, properties[i + 1], null);
            }

            return item;
        }

        private readonly string dir = Path.Combine(Path.GetTempPath(), "dibosdome-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ALoggedOnUsersDomeActionOnADibosDomeReachesTheStationThroughTheDcomDomeService()
        {
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("DIBOS_STANDIN_DIR", dir);
            File.WriteAllText(Path.Combine(dir, "dome-station"), "user=admin\npassword=secret\ncamera=1,Dome\ndome=1,1,2\n");
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(Path.Combine(dir, "config.gartevo"));
                using (var broker = new ObjectBroker(storage))
                {
                    UserMaker.AddAnna(broker);
                    global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(Assembly.Load("ObjectRepository.Packages.Dibos"));
                    broker.Transaction.Begin();
                    object recorder = New("DiBosServerDeviceDataObject", "DisplayName", "Dome station", "NetworkAddress", "dome-station", "UserName", "admin", "UserPassword", "secret");
                    broker.Add((DataObject)recorder);
                    object camera = New("DiBosCameraDataObject", "DisplayName", "Dome", "DibosId", 1L);
                    object cameras = recorder.GetType().GetProperty("Cameras").GetValue(recorder, null);
                    // Cameras is reached by reflection because the DiBos types are internal.
                    cameras.GetType().GetMethod("Add").Invoke(cameras, new[] { camera });
                    Guid domeId = ((CoreDataObject)camera).Id;
                    // Committing stores the recorder and camera; the new transaction then stays
                    // open while the services run.
                    broker.Transaction.Commit();
                    broker.Transaction.Begin();

                    IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new Access(broker).GetTransparentProxy());
                    var wiring = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "CentralServer.xml"));
                    // Only the first element with id StartCoordinator is changed; its
                    // constructor-arg now names UserAuthenticationService.
                    wiring.Root.Elements().First(e => (string)e.Attribute("id") == "StartCoordinator").Element("constructor-arg")
                        .SetAttributeValue("value", "UserAuthenticationService");
                    string wiringFile = Path.Combine(dir, "wiring.xml");
                    wiring.Save(wiringFile);
                    ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { wiringFile });
                    var coordinator = ServiceProvider.GetObject<IStartCoordinator>();
                    coordinator.PerformInit();
                    coordinator.PerformStartup();
                    try
                    {
                        // The fake gives the stored camera's id and an empty server id. Every
                        // other member returns true only for IsDibosCamera and IsDome.
                        ICameraDeviceData dome = Fake<ICameraDeviceData>.Of((name, args) =>
                            name == "get_ID" ? domeId : name == "get_ServerId" ? Guid.Empty : (name == "get_IsDibosCamera" || name == "get_IsDome"));
                        var provider = ServiceProvider.GetObject<IAlarmDomeServiceProvider>();
                        var authentication = ServiceProvider.GetObject<UserAuthenticationServiceBase>("UserAuthenticationService");
                        authentication.LocalThreadSecurity.SetCurrentThreadSecurityContext("dome-client");
                        // The security context has no logged-on user yet, so the provider hands
                        // out no service.
                        Assert.Null(provider.DomeService(dome));

                        // Anna is the user UserMaker added to the repository; this authenticates
                        // her as a management client on the "dome-client" context.
                        Assert.Equal(AuthenticationResult.Ok, authentication.Authenticate(new PasswordUserCredentials("anna", UserMaker.Password), AuthApplicationType.ManagementClient));
                        AbstractDomeService service = provider.DomeService(dome);
                        Assert.Equal("DiBosDomeService", service.GetType().Name);
                        IDomeControl control = service.CreateDomeControl(dome);
                        control.MoveToSavedPos(2);
                        control.Move(10, 0);
                        // PanTiltZoom(0, 5, 30) appears in the log as two lines, "Move 0,5" and
                        // "Zoom 30", which brings the expected total to four.
                        control.PanTiltZoom(0, 5, 30);

                        string log = Path.Combine(dir, "dome-station.dome.log");
                        // Polls up to 100 times at 100 ms, about ten seconds, until the log holds
                        // four lines. If it never does, the assert below still runs and fails.
                        for (int i = 0; i < 100 && !(File.Exists(log) && File.ReadAllLines(log).Length == 4); i++)
                        {
                            Thread.Sleep(100);
                        }
                        Assert.Equal(new[] { "dome 1: MoveToSavedPos 2", "dome 1: Move 10,0", "dome 1: Move 0,5", "dome 1: Zoom 30" }, File.ReadAllLines(log));
                    }
                    finally
                    {
                        // The shutdown runs while the proxy still serves the broker, before the
                        // original access is put back.
                        coordinator.PerformShutdown();
                        ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
                    }
                }
            }
        }
    }
}
