using System;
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
using Export = Ixdalin.Vms.Shared.Export;

namespace Ixdalin.Tests.DeviceControl
{
    public class DeviceControlServiceTests
    {
        private readonly Session session = new Session();
        private readonly Devices devices = new Devices();
        private readonly LogWriterDevice logbook = new LogWriterDevice();
        private readonly Exporter exporter = new Exporter();
        private readonly DeviceDataObject camera;

        public DeviceControlServiceTests()
        {
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackage(typeof(global::ObjectRepository.Packages.Core.CorePackage));
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackage(typeof(DevicePackage));
            camera = new DeviceDataObject();
            devices.All.Add(logbook);
        }

        /// <summary>
        /// The host as the start coordinator starts it, with the endpoint P1's configuration gives
        /// it (here on a free port of 127.0.0.1).
        /// </summary>
        private class Host : DeviceControlServiceHost
        {
            public readonly string Address = "net.tcp://127.0.0.1:" + FreePort() + "/DeviceControlService";

            public Host(Session session, IObjectBroker broker, IEventManager devices, Export.IArchiveExporter exporter)
                : base(session, broker, devices, exporter, null, null, null, null)
            {
            }

            protected override void OnOpening(ServiceHostEx host)
            {
                host.AddServiceEndpoint(typeof(IDeviceControlService), new NetTcpBinding(SecurityMode.None), Address);
            }

            private static int FreePort()
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                return port;
            }
        }

        private IDeviceControlService Service()
        {
            var broker = Answering.Of<IObjectBroker>(new System.Collections.Generic.Dictionary<string, Func<object[], object>>
            {
                ["GetObjectById"] = a => (Guid)a[0] == camera.Id ? camera : null
            });
            new Host(session, broker, devices, exporter);
            return new DeviceControlServiceImpl();
        }

        [Fact]
        public void ALogbookMessageSentThroughTheHostedServiceIsWrittenForTheSessionsUser()
        {
            var host = new Host(session, null, devices, exporter);
            host.StartModule(StartContext.Startup);
            try
            {
                var channel = new ChannelFactory<IDeviceControlService>(new NetTcpBinding(SecurityMode.None), host.Address).CreateChannel();
                channel.WriteToLogbook("Door 3 opened by hand", null);
                ((ICommunicationObject)channel).Close();
            }
            finally
            {
                host.StopModule(StartContext.Destruct);
            }

            Assert.Equal(new[] { "operator: Door 3 opened by hand" }, logbook.Written);
        }

        [Fact]
        public void AUserGroupWithoutLogbookAccessIsRefusedAndNothingIsWritten()
        {
            session.Directives[0].LogbookAccess = false;

            var fault = Assert.Throws<FaultException<AuthorizationFault>>(() => Service().WriteToLogbook("hello", null));

            Assert.Equal("User ('operator') has no permission to logbook access.", fault.Detail.Message);
            Assert.Empty(logbook.Written);
        }

        [Fact]
        public void AnExportIsCancelledOnlyForItsOwnUserGroupOrTheSessionsGroup()
        {
            session.Group = Session.Admins;
            var theirs = new Export.ExportResult { ExportId = Guid.NewGuid(), AuthContext = new Export.AuthorizationContext { UserGroupId = Session.Operators } };
            exporter.Results.Add(theirs);
            IDeviceControlService service = Service();

            Assert.False(service.CancelExport(theirs.ExportId, new AuthorizationContext { UserName = "guest", UserGroupId = Guid.NewGuid() }));
            Assert.False(service.CancelExport(Guid.NewGuid(), null));
            Assert.Empty(exporter.Cancelled);
            Assert.True(service.CancelExport(theirs.ExportId, new AuthorizationContext { UserName = "operator", UserGroupId = Session.Operators }));
            Assert.True(service.CancelExport(theirs.ExportId, new AuthorizationContext { UserName = "admin", UserGroupId = Session.Admins }));
            Assert.Equal(new[] { theirs.ExportId, theirs.ExportId }, exporter.Cancelled);
        }

        [Fact]
        public void TheExportSizeIsEstimatedForTheCamerasOverTheRangeAndTheExportersArgumentErrorIsAFault()
        {
            IDeviceControlService service = Service();
            var start = new DateTime(2026, 1, 1, 8, 0, 0, DateTimeKind.Utc);
            var setting = new ExportSetting { CameraIds = new[] { camera.Id }, StartUtc = start, EndUtc = start.AddMinutes(2) };

            Assert.Equal(120, service.EstimateExportSize(setting));

            setting.CameraIds = new[] { camera.Id, camera.Id };
            var fault = Assert.Throws<FaultException<InvalidArgumentFault>>(() => service.EstimateExportSize(setting));
            Assert.Equal("cameraIds", fault.Detail.ParameterName);

            setting.CameraIds = new[] { Guid.NewGuid() };
            Assert.Throws<FaultException<InvalidArgumentFault>>(() => service.EstimateExportSize(setting));
        }
    }
}
