/*
 * Starts the DiBos device adapters named in the central server wiring against a small
 * configuration, then checks connection state, signal presence, reconnect, and which domes the
 * web-service dome service accepts. The constructor copies the DiBos objects and the adapter list
 * out of the shipped wiring, builds the configuration in a temporary file store, and starts the
 * adapter host. Dispose stops the host before it closes the broker and storage and deletes the
 * directory. Fake<T> turns a lambda into an interface implementation, so permissions and camera
 * data can be scripted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Xml.Linq;
using Ixdalin.Cctv.DeviceApi.DeviceData;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.UserService;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using Xunit;

namespace Ixdalin.Tests.Dibos
{
    /// <summary>An interface answered by a function of the member name and arguments.</summary>
    internal sealed class Fake<T> : RealProxy
    {
        /// <summary>
        /// Called with the method name, where property getters arrive as get_Name, and with the
        /// in-arguments; its result becomes the call's return value.
        /// </summary>
        private readonly Func<string, object[], object> answer;

        private Fake(Func<string, object[], object> answer) : base(typeof(T)) { this.answer = answer; }

        /// <summary>
        /// GetTransparentProxy yields an object that casts to T and routes every member call to
        /// Invoke.
        /// </summary>
        public static T Of(Func<string, object[], object> answer) => (T)new Fake<T>(answer).GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            // No out-arguments are returned, so only members whose result comes back through the
            // return value can be answered.
            return new ReturnMessage(answer(call.MethodName, call.InArgs), null, 0, call.LogicalCallContext, call);
        }
    }

    /// <summary>
    /// The DiBos adapter as P1 wires it: the adapter type the device plug-in host of P1's wiring names and the DiBos
    /// server manager defined there, on a configuration with one DiBos recorder (DCOM) served by the connection
    /// manager's stand-in station file, and one recorder on the web services with a dome.
    /// </summary>
    public class DibosAdapterTests : IDisposable
    {
        private static readonly string Bin = Path.GetDirectoryName(typeof(DibosAdapterTests).Assembly.Location);
        private static readonly Assembly DibosPackage = Assembly.Load("ObjectRepository.Packages.Dibos");
        /// <summary>
        /// A new directory per test instance holds the station file, the trimmed wiring and the
        /// configuration store, and Dispose deletes it with all its contents.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "dibos-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The same string is the DCOM recorder's network address and the name of the file
        /// WriteStation writes, which ties that recorder to the file.
        /// </summary>
        private readonly string station = "dibos-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly StorageManager storage;
        private readonly ObjectBroker broker;
        private readonly EventManager manager = new EventManager();
        private readonly DeviceAdapterHost host;
        private readonly Guid recorderId, cameraId, domeId;

        private static object New(string name) => Activator.CreateInstance(DibosPackage.GetType("ObjectRepository.Packages.Dibos." + name), true);

        private static void Set(object o, string property, object value) => o.GetType().GetProperty(property).SetValue(o, value, null);

        /// <summary>
        /// Creates a package item, names it, gives it its DiBos id and appends it through the
        /// reflected Add of the named collection on the server, because the package types are not
        /// public.
        /// </summary>
        private static object Add(object server, string collection, string type, string name, long dibosId)
        {
            object item = New(type);
            Set(item, "DisplayName", name);
            Set(item, "DibosId", dibosId);
            object values = server.GetType().GetProperty(collection).GetValue(server, null);
            values.GetType().GetMethod("Add").Invoke(values, new[] { item });
            return item;
        }

        private object Recorder(string address, bool webServices)
        {
            object server = New("DiBosServerDeviceDataObject");
            Set(server, "DisplayName", address);
            Set(server, "NetworkAddress", address);
            Set(server, "UserName", "admin");
            Set(server, "UserPassword", "secret");
            Set(server, "UseWebServices", webServices);
            broker.Add((DataObject)server);
            return server;
        }

        /// <summary>
        /// The ids 1, 2 and 3 match the DibosId values the constructor gives the camera, input and
        /// relay. Rewriting the file with reachable 0 or 1 is how the tests take the station down
        /// and bring it back.
        /// </summary>
        private void WriteStation(bool reachable) =>
            File.WriteAllText(Path.Combine(dir, station), "user=admin\npassword=secret\ncamera=1,Entrance\ninput=2,Door\nrelay=3,Siren\nreachable=" + (reachable ? 1 : 0) + "\n");

        private static void WaitFor(Func<bool> condition)
        {
            // Polls every 100 ms for up to 300 tries, about 30 seconds, then asserts once more so
            // that a condition never met fails the test.
            for (int i = 0; i < 300 && !condition(); i++) Thread.Sleep(100);
            Assert.True(condition());
        }

        public DibosAdapterTests()
        {
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("DIBOS_STANDIN_DIR", dir);
            WriteStation(true);

            // P1's wiring: the device adapters its host creates and the DiBos server manager's objects.
            XDocument shipped = XDocument.Load(Path.Combine(Bin, "..", "..", "..", "..", "217_CentralServer", "Wiring", "CentralServer.xml"));
            XElement[] objects = shipped.Root.Elements("object").ToArray();
            // The adapter list is the value of the last constructor-arg of the DeviceAdapterHost
            // object, and the host created at the end of the constructor is given it.
            string adapters = objects.Single(o => (string)o.Attribute("id") == "DeviceAdapterHost").Elements("constructor-arg").Last().Attribute("value").Value;
            string wiring = Path.Combine(dir, "wiring.xml");
            // Only objects whose id starts with Dibos go into the trimmed wiring, which is then
            // pushed as the context the service provider resolves from.
            new XDocument(new XElement("objects", objects.Where(o => ((string)o.Attribute("id")).StartsWith("Dibos")))).Save(wiring);
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });

            // Packages are registered before the store is opened and any package object is
            // created.
            RegisterCorePackages.Register();
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(DibosPackage);
            storage = new StorageManager(new FileStorage());
            storage.Open(Path.Combine(dir, "config.gartevo"));
            broker = new ObjectBroker(storage);
            broker.Transaction.Begin();
            // The first recorder uses the station name over DCOM and gets camera 1, input 2 and
            // relay 3. The second recorder, on the web services, gets a dome that also has DiBos
            // id 1.
            object recorder = Recorder(station, false);
            object camera = Add(recorder, "Cameras", "DiBosCameraDataObject", "Entrance", 1);
            Add(recorder, "Inputs", "DiBosInputDataObject", "Door", 2);
            Add(recorder, "Relays", "DiBosRelayDataObject", "Siren", 3);
            object dome = Add(Recorder("127.0.0.1", true), "Cameras", "DiBosCameraDataObject", "Dome", 1);
            // The objects are persisted before their ids are read and the host is started, and a
            // new transaction is begun afterwards.
            broker.Transaction.Persist();
            broker.Transaction.Begin();
            recorderId = ((global::ObjectRepository.Packages.Core.CoreDataObject)recorder).Id;
            cameraId = ((global::ObjectRepository.Packages.Core.CoreDataObject)camera).Id;
            domeId = ((global::ObjectRepository.Packages.Core.CoreDataObject)dome).Id;

            host = new DeviceAdapterHost(broker, manager, adapters);
            host.InitializeModule();
            host.StartModule(StartContext.Startup);
        }

        public void Dispose()
        {
            // The host is stopped and shut down before the broker and storage it was given are
            // disposed; the directory is deleted last.
            host.StopModule(StartContext.Destruct);
            host.ShutdownModule();
            broker.Dispose();
            storage.Dispose();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void TheWiredAdapterConnectsToItsRecorderAndReportsItsDevicesStates()
        {
            var recorder = (IConnection)manager.GetDevice(recorderId);
            WaitFor(() => recorder.ConnectionState == ConnectionState.Connected);
            WaitFor(() => ((ISignalPresence)manager.GetDevice(cameraId)).SignalPresence == SignalPresence.SignalPresent);
            Assert.Equal(RecordingMode.Off, ((IRecordingMode)manager.GetDevice(cameraId)).RecordingMode);
        }

        [Fact]
        public void ARecorderThatStopsAnsweringReconnectsAndComesBackWithItsCameras()
        {
            var recorder = (IConnection)manager.GetDevice(recorderId);
            var camera = (ISignalPresence)manager.GetDevice(cameraId);
            WaitFor(() => recorder.ConnectionState == ConnectionState.Connected && camera.SignalPresence == SignalPresence.SignalPresent);

            // Writing reachable 0 must make the recorder drop to Reconnect, and writing 1 again
            // must bring both the recorder and its camera back.
            WriteStation(false);
            WaitFor(() => recorder.ConnectionState == ConnectionState.Reconnect);

            WriteStation(true);
            WaitFor(() => recorder.ConnectionState == ConnectionState.Connected && camera.SignalPresence == SignalPresence.SignalPresent);
        }

        [Fact]
        public void TheDomeServiceTakesTheWebServiceDomesTheUserMayControlButNeverStoresPositions()
        {
            bool ptz = false;
            var asked = new List<Guid>();
            // Records the camera id of every permission query and answers with the current ptz
            // flag, so the test sees whether, and how often, the service asks.
            var permissions = Fake<IUserPermissions>.Of((name, args) =>
            {
                asked.Add(((ICameraDeviceData)args[0]).ID);
                return ptz;
            });
            // Camera data that answers only ID, IsDibosCamera and IsDome; every other member
            // returns null.
            Func<Guid, bool, bool, ICameraDeviceData> cameraData = (id, dibos, isDome) => Fake<ICameraDeviceData>.Of((name, args) =>
                name == "get_ID" ? id : name == "get_IsDibosCamera" ? dibos : name == "get_IsDome" ? isDome : null);
            var service = new DibosWsDomeService(manager, permissions);

            // A non-DiBos dome and a DiBos dome on the DCOM recorder are both refused without any
            // permission query, as the empty list shows.
            Assert.False(service.WorksWith(cameraData(domeId, false, true)));
            Assert.False(service.WorksWith(cameraData(cameraId, true, true)));
            Assert.Empty(asked);

            // The web-service dome is refused while ptz is false and accepted once it is true.
            Assert.False(service.WorksWith(cameraData(domeId, true, true)));
            ptz = true;
            Assert.True(service.WorksWith(cameraData(domeId, true, true)));
            Assert.False(service.DomeSettings(cameraData(domeId, true, true)).IsSetPredefinedPositionsAllowed);
            // There are exactly two queries, one for each WorksWith call on the web-service dome,
            // so DomeSettings did not query permissions.
            Assert.Equal(new[] { domeId, domeId }, asked);
        }
    }
}
