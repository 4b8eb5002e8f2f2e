/*
 * Checks the central server's device-control service, covering logbook writes, export cancelling,
 * size estimates, exports and camera data, each gated by the session user's group permissions. The
 * session, device list, logbook device and exporter fakes are kept in fields, so each test can
 * change permissions or contents before building the service. A Host is constructed with these
 * fakes, and the service implementation, which takes no arguments, is then used either directly or
 * through a net.tcp endpoint that the started host opens on loopback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.WcfServiceHost;
using Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using ObjectRepository;
using ObjectRepository.Packages.Devices;
using Xunit;
using AuthorizationFault = Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.AuthorizationFault;
using Entity = Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.Entity;
using EntityType = Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.EntityType;
using IDevice = Ixdalin.Vms.Shared.Infrastructure.Services.IDevice;
using Export = Ixdalin.Vms.Shared.Export;

namespace Ixdalin.Tests.DeviceControl
{
    public class DeviceControlServiceTests
    {
        private readonly Session session = new Session();
        private readonly Devices devices = new Devices();
        private readonly LogWriterDevice logbook = new LogWriterDevice();
        private readonly Exporter exporter = new Exporter();
        /// <summary>
        /// A bare device object whose Id is the only one the default broker answer recognises.
        /// </summary>
        private readonly DeviceDataObject camera;

        public DeviceControlServiceTests()
        {
            // The core and device packages are registered before the DeviceDataObject is created.
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackage(typeof(global::ObjectRepository.Packages.Core.CorePackage));
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackage(typeof(DevicePackage));
            camera = new DeviceDataObject();
            // Every test's device list already holds the logbook writer, and the logbook tests
            // check its Written list.
            devices.All.Add(logbook);
        }

        /// <summary>
        /// The host as the start coordinator starts it, with the endpoint P1's configuration gives
        /// it (here on a free port of 127.0.0.1).
        /// </summary>
        private class Host : DeviceControlServiceHost
        {
            /// <summary>
            /// Each host gets its own free loopback port, so test instances never share an
            /// endpoint.
            /// </summary>
            public readonly string Address = "net.tcp://127.0.0.1:" + FreePort() + "/DeviceControlService";

            public Host(Session session, IObjectBroker broker, IEventManager devices, Export.IArchiveExporter exporter)
                : base(session, broker, devices, exporter, null, null, null, null)
            {
            }

            protected override void OnOpening(ServiceHostEx host)
            {
                // A net.tcp endpoint with no security, matching the client binding the hosted test
                // opens.
                host.AddServiceEndpoint(typeof(IDeviceControlService), new NetTcpBinding(SecurityMode.None), Address);
            }

            private static int FreePort()
            {
                // Port 0 lets the operating system pick an unused port. Reading it from the bound
                // endpoint and stopping the listener hands the number to the host.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                return port;
            }
        }

        /// <summary>
        /// A camera device taking the data events sent to it.
        /// </summary>
        private class DataCamera : IDevice, IExternalDataEvent
        {
            public readonly List<string> Received = new List<string>();
            public Guid Id { get; } = Guid.NewGuid();
            public string Name => "Camera";
            public string QualifiedTypeName => GetType().FullName;
            /// <summary>
            /// Records each entry of the external data as "key=value". The application id and time
            /// are not recorded.
            /// </summary>
            public void SendExternalDataEvent(string applicationId, DateTime dateTimeUtc, Dictionary<string, object> externalData) => Received.AddRange(externalData.Select(d => d.Key + "=" + d.Value));
        }

        private IDeviceControlService Service()
        {
            // The broker answers GetObjectById with the test camera only for its Id and null for
            // anything else. All other broker methods return their default.
            var broker = Answering.Of<IObjectBroker>(new System.Collections.Generic.Dictionary<string, Func<object[], object>>
            {
                ["GetObjectById"] = a => (Guid)a[0] == camera.Id ? camera : null
            });
            // The host is discarded; it is built only to hand these fakes to the
            // DeviceDataObjectImpl created next, which takes no arguments.
            new Host(session, broker, devices, exporter);
            return new DeviceControlServiceImpl();
        }

        [Fact]
        public void ALogbookMessageSentThroughTheHostedServiceIsWrittenForTheSessionsUser()
        {
            var host = new Host(session, null, devices, exporter);
            // Opening the host runs OnOpening, which adds the endpoint the channel below connects
            // to.
            host.StartModule(StartContext.Startup);
            try
            {
                var channel = new ChannelFactory<IDeviceControlService>(new NetTcpBinding(SecurityMode.None), host.Address).CreateChannel();
                channel.WriteToLogbook("Door 3 opened by hand", null);
                ((ICommunicationObject)channel).Close();
            }
            finally
            {
                // Stopping in finally frees the port even when the remote call throws.
                host.StopModule(StartContext.Destruct);
            }

            // The user name comes from the session's authenticated session info ("operator"),
            // written through the logbook's two-argument Write.
            Assert.Equal(new[] { "operator: Door 3 opened by hand" }, logbook.Written);
        }

        [Fact]
        public void AUserGroupWithoutLogbookAccessIsRefusedAndNothingIsWritten()
        {
            // Directives[0] is the only directive, the one for the Operators group, so this takes
            // logbook access away from the session's group.
            session.Directives[0].LogbookAccess = false;

            var fault = Assert.Throws<FaultException<AuthorizationFault>>(() => Service().WriteToLogbook("hello", null));

            Assert.Equal("User ('operator') has no permission to logbook access.", fault.Detail.Message);
            Assert.Empty(logbook.Written);
        }

        [Fact]
        public void AnExportIsCancelledOnlyForItsOwnUserGroupOrTheSessionsGroup()
        {
            // The session user is in the admin group, while the export belongs to Operators. This
            // lets the test try cancelling both as the owner and as the session's group.
            session.Group = Session.Admins;
            var theirs = new Export.ExportResult { ExportId = Guid.NewGuid(), AuthContext = new Export.AuthorizationContext { UserGroupId = Session.Operators } };
            exporter.Results.Add(theirs);
            IDeviceControlService service = Service();

            // A stranger's group and an unknown export id are both refused without reaching the
            // exporter, which the empty Cancelled list then confirms.
            Assert.False(service.CancelExport(theirs.ExportId, new AuthorizationContext { UserName = "guest", UserGroupId = Guid.NewGuid() }));
            Assert.False(service.CancelExport(Guid.NewGuid(), null));
            Assert.Empty(exporter.Cancelled);
            Assert.True(service.CancelExport(theirs.ExportId, new AuthorizationContext { UserName = "operator", UserGroupId = Session.Operators }));
            // The owner group and the session's group each succeed, so the exporter records the
            // same export id twice.
            Assert.True(service.CancelExport(theirs.ExportId, new AuthorizationContext { UserName = "admin", UserGroupId = Session.Admins }));
            Assert.Equal(new[] { theirs.ExportId, theirs.ExportId }, exporter.Cancelled);
        }

        [Fact]
        public void TheExportSizeIsEstimatedForTheCamerasOverTheRangeAndTheExportersArgumentErrorIsAFault()
        {
            IDeviceControlService service = Service();
            var start = new DateTime(2026, 1, 1, 8, 0, 0, DateTimeKind.Utc);
            var setting = new ExportSetting { CameraIds = new[] { camera.Id }, StartUtc = start, EndUtc = start.AddMinutes(2) };

            // Two minutes for one camera gives 120 with the fake exporter's one unit per second.
            Assert.Equal(120, service.EstimateExportSize(setting));

            // The duplicate id is not merged. The fake exporter's ArgumentException for more than
            // one camera is expected to come back as an InvalidArgumentFault that keeps its
            // parameter name.
            setting.CameraIds = new[] { camera.Id, camera.Id };
            var fault = Assert.Throws<FaultException<InvalidArgumentFault>>(() => service.EstimateExportSize(setting));
            Assert.Equal("cameraIds", fault.Detail.ParameterName);

            // An id the broker does not know is also expected to end in an InvalidArgumentFault.
            setting.CameraIds = new[] { Guid.NewGuid() };
            Assert.Throws<FaultException<InvalidArgumentFault>>(() => service.EstimateExportSize(setting));
        }

        [Fact]
        public void DataIsSentOnlyToACameraTheUserGroupSees()
        {
            DataCamera seen = new DataCamera(), unseen = new DataCamera();
            devices.All.AddRange(new IDevice[] { seen, unseen });
            // Only the first camera is among the entities the session's group may see.
            session.Entities = new[] { new Entity { Id = seen.Id, EntityType = (int)EntityType.Camera } };
            IDeviceControlService service = Service();

            service.SendCameraData(seen.Id, "Lpr", DateTime.UtcNow, new[] { "B-XY 123" }, null);
            Assert.Throws<FaultException<EntityAccessFault>>(() => service.SendCameraData(unseen.Id, "Lpr", DateTime.UtcNow, new[] { "B-XY 123" }, null));

            // The single value is expected to arrive at the device under the key "Data1". The
            // refused call leaves the second camera's list empty.
            Assert.Equal(new[] { "Data1=B-XY 123" }, seen.Received);
            Assert.Empty(unseen.Received);
        }

        [Fact]
        public void AnExportTakesOnlyTheRequestedCamerasTheUserGroupSees()
        {
            // Export permission is granted to the Operators directive. Without it the export could
            // be refused before any camera is checked.
            session.Directives[0].ExportVideo = true;
            var unseen = new DeviceDataObject();
            session.Entities = new[] { new Entity { Id = camera.Id, EntityType = (int)EntityType.Camera } };
            var exported = new List<Export.ExportParameters>();
            var broker = Answering.Of<IObjectBroker>(new Dictionary<string, Func<object[], object>>
            {
                ["GetObjectById"] = a => new[] { camera, unseen }.FirstOrDefault(c => c.Id == (Guid)a[0])
            });
            // This exporter records every ExportRecordings request and returns a new id, replacing
            // the field exporter, which does not support exports.
            new Host(session, broker, devices, Answering.Of<Export.IArchiveExporter>(new Dictionary<string, Func<object[], object>>
            {
                ["ExportRecordings"] = a => { exported.Add((Export.ExportParameters)a[0]); return Guid.NewGuid(); }
            }));
            var start = new DateTime(2026, 1, 1, 8, 0, 0, DateTimeKind.Utc);

            new DeviceControlServiceImpl().CameraExport(new ExportSetting { CameraIds = new[] { camera.Id, unseen.Id }, StartUtc = start, EndUtc = start.AddMinutes(2) });

            // Exactly one export is started, and it holds only the visible camera even though both
            // ids were requested.
            Assert.Equal(new[] { camera.Id }, exported.Single().CamerasAndRanges.Select(c => c.Camera.Id));
        }
    }
}
