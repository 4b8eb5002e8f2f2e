/*
 * Runs the central server's data access service in process against a file repository that the test
 * fills. The constructor builds the configuration and routes ObjectRepositoryAccess through
 * BrokerAccess, so every broker the wiring asks for is the test's broker. It then pushes the
 * central server wiring so the service host gets built, and Dispose undoes these steps. Session
 * gives each test a service instance acting for the Operators group, whose camera permissions
 * decide the denials that are checked.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService;
using Ixdalin.Vms.Shared.WcfServiceHost;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.TypeSystem;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.DataAccess
{
    /// <summary>
    /// The repository access P1's wiring asks for its brokers (Latest, Current), answering with the test's broker.
    /// </summary>
    internal class BrokerAccess : RealProxy
    {
        private readonly ObjectBroker broker;

        public BrokerAccess(ObjectBroker broker) : base(typeof(IObjectRepositoryAccess))
        {
            this.broker = broker;
        }

        /// <summary>
        /// Ignores the call's arguments. A return type the broker is an instance of gets the
        /// broker, any other value type gets its default (false for bool), and a reference type or
        /// void gets null. The reply carries no out arguments.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            object result = method.ReturnType.IsInstanceOfType(broker) ? broker
                : method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    /// <summary>
    /// The data access service as P1's wiring (217's Wiring\CentralServer.xml) builds its host, on a configuration
    /// with an encoder, two cameras and a user group "Operators" that may not watch the second camera live; the
    /// service is the session's instance the server's other services make (OnBehalfOf).
    /// </summary>
    public class DataAccessServiceTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "da022_" + Guid.NewGuid().ToString("N") + ".gartevo");
        /// <summary>
        /// Taken before the constructor overrides the access, so Dispose can restore it.
        /// </summary>
        private readonly IObjectRepositoryAccess originalAccess = ObjectRepositoryAccess.ObjectRepositoryAccessImpl;
        private readonly StorageManager storage;
        private readonly ObjectBroker broker;
        private readonly CameraDataObject entrance;
        private readonly CameraDataObject carPark;
        private readonly UserGroupDataObject operators;

        public DataAccessServiceTests()
        {
            RegisterCorePackages.Register();
            // The packages of P1's plug-in list the service reads.
            TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
            TypeManager.RegisterPackages(typeof(global::ObjectRepository.Packages.Dvr.DvrCameraDataObject).Assembly);
            TypeManager.RegisterPackages(typeof(global::ObjectRepository.Packages.UserEvents.UserEventsPackageEntryPoint).Assembly);
            TypeManager.RegisterPackages(typeof(global::ObjectRepository.Packages.Dibos.DiBosExportCameraDataObject).Assembly);
            TypeManager.RegisterPackages(typeof(global::ObjectRepository.Packages.Allegiant.AllegiantCameraDataObject).Assembly);
            storage = new StorageManager(new FileStorage());
            storage.Open(file);
            broker = new ObjectBroker(storage);
            broker.Transaction.Begin();
            var encoder = new AnyEncoderDataObject { DisplayName = "Encoder 1" };
            broker.Add(encoder);
            entrance = new AnyCameraDataObject(encoder, "Entrance") { VideoInputNumber = 1 };
            carPark = new AnyCameraDataObject(encoder, "Car park") { VideoInputNumber = 2 };
            broker.Add(entrance);
            broker.Add(carPark);
            operators = new UserGroupDataObject { DisplayName = "Operators" };
            broker.Add(operators);
            Helper.InitUserGroup(broker, "Operators", operators);
            // The only directive: live viewing off for the car park camera, which the denials test
            // expects as its one denial.
            operators.CameraPermissions.Add(new CameraDataDirectiveObject(true) { Live = false, Target = carPark });
            // Persist commits the setup before the service reads through the broker.
            broker.Transaction.Persist();

            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new BrokerAccess(broker).GetTransparentProxy());
            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            provider.PushContext(new[] { "file:///" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "CentralServer.xml") });
            // Fetching the host makes the wiring build it.
            ServiceProvider.GetObject<DataAccessServiceHost>("DataAccessServiceHost");
        }

        public void Dispose()
        {
            // Access is restored first. The broker is then disposed before the storage it uses,
            // and the file is deleted last.
            ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation(originalAccess);
            broker.Dispose();
            storage.Dispose();
            File.Delete(file);
        }

        private IDataAccessService Session()
        {
            // Authentication data for a user named operator that carries the Operators group's id.
            // The denial test depends on that group's permissions reaching this session.
            return DataAccessServiceImpl.OnBehalfOf(new WcfAuthenticationData(string.Empty, "operator", operators.DataObjectId, operators.DataObjectId, Guid.Empty, false, false));
        }

        [Fact]
        public void TheCamerasOfTheConfigurationAreReadInChunks()
        {
            IDataAccessService service = Session();

            // A chunk size of 1 over two cameras: the first call returns one camera with the
            // operation unfinished, and the token fetches the second camera, which finishes it.
            EntitiesResult first = service.GetEntitiesFirst(new[] { EntityType.Camera }, 1);
            EntitiesResult second = service.GetEntitiesNext(first.OperationToken);

            Assert.Single(first.Entities);
            Assert.False(first.IsOperationFinished);
            Assert.Single(second.Entities);
            Assert.True(second.IsOperationFinished);
            // Sorted by logical number, so the assertions do not depend on which chunk delivered
            // which camera.
            var cameras = first.Entities.Concat(second.Entities).Cast<Camera>().OrderBy(c => c.LogicalCameraNumber).ToArray();
            Assert.Equal(new[] { entrance.DataObjectId, carPark.DataObjectId }, cameras.Select(c => c.Id));
            Assert.Equal(new[] { "Entrance", "Car park" }, cameras.Select(c => c.DisplayName));
            Assert.Equal(new[] { entrance.Number, carPark.Number }, cameras.Select(c => c.LogicalCameraNumber));
        }

        [Fact]
        public void AGroupWithLiveOffOnACameraGetsTheLiveDenialBitOfThatCameraOnly()
        {
            DirectiveDenialResults cameras = Session().GetDirectiveDenialsByEntityIds(new[] { entrance.DataObjectId, carPark.DataObjectId }).Single();

            // The live directive's position is looked up, because each entity's denials follow the
            // order of Directives.
            int live = Array.IndexOf(cameras.Directives, (int)Directive.Live);
            byte[] LiveMask(CameraDataObject camera) => cameras.DenialsPerEntity.Single(d => d.EntityId == camera.DataObjectId).Denials[live].DenialMask;
            Assert.Equal((int)EntityTypeAll.Camera, cameras.EntityType);
            // Only an entity with a denial is listed: the entrance camera has none.
            Assert.Equal(new[] { carPark.DataObjectId }, cameras.DenialsPerEntity.Select(d => d.EntityId));
            Assert.Equal(new byte[] { 1 }, LiveMask(carPark));
        }

        [Theory]
        [InlineData(0, "ChunkSize == 0")]
        [InlineData(501, "ChunkSize >= 500")]
        public void AChunkSizeOutsideOneTo500IsRefusedWithTheInvalidChunkSizeFault(int chunkSize, string message)
        {
            // Both 0 and 501 fail with InvalidChunkSize, and the message tells which bound was
            // hit.
            var fault = Assert.Throws<FaultException<DataAccessFault>>(() => Session().GetEntitiesFirst(new[] { EntityType.Camera }, chunkSize));

            Assert.Equal(DataAccessFaultType.InvalidChunkSize, fault.Detail.FaultType);
            Assert.Equal(message, fault.Detail.Message);
        }
    }
}
