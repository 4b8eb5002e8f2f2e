using System;
using System.IO;
using System.ServiceModel;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.RepositoryService;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Shared.WebServices.Contracts.UserPreferences;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.SystemSettings;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.TypeSystem;
using Ixdalin.Vms.Shared.WebServices.Contracts.Repository;
using ObjectRepository.Elements;
using Xunit;

namespace Ixdalin.Tests.WcfServices
{
    public class RepositoryServiceTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "rs028_" + Guid.NewGuid().ToString("N") + ".gartevo");

        public void Dispose()
        {
            File.Delete(file);
        }

        private static void CreateHost(Database database, ISessionChannelRegistry registry)
        {
            Type hostType = typeof(RepositoryServiceImpl).Assembly.GetType("Ixdalin.Vms.Backend.CentralServer.WcfServices.RepositoryService.RepositoryServiceHost");
            Activator.CreateInstance(hostType, new ElementService(database, null), registry);
        }

        /// <summary>
        /// A session's service (ServiceBaseImpl) registers the calling channel under its session id, so that the
        /// registry can end the session's channel.
        /// </summary>
        [Fact]
        public void TheSessionsChannelIsRegisteredUnderItsIdAndClosedThroughTheRegistry()
        {
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                var registry = new SessionChannelRegistry();
                CreateHost(new Database(storage), registry);
                // Any caller's channel (one that connects only on its first call).
                var factory = new ChannelFactory<IUserPreferenceService>(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:9/"));
                var channel = (IContextChannel)factory.CreateChannel();
                using (new OperationContextScope(channel))
                {
                    new RepositoryServiceImpl("session-2");
                }

                registry.CloseChannel("session-2");

                Assert.Equal(CommunicationState.Closed, channel.State);
            }
        }

        /// <summary>
        /// The host (internal, made by P1's wiring) hands a session's service the element service on the configuration
        /// database; the session reads the repository's latest version as it changes.
        /// </summary>
        [Fact]
        public void ASessionReadsTheConfigurationDatabasesLatestVersion()
        {
            TypeManager.RegisterPackage(typeof(CorePackage));
            TypeManager.RegisterPackage(typeof(SystemSettingsPackage));
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var broker = new ObjectBroker(storage))
                {
                    CreateHost(new Database(storage), new SessionChannelRegistry());
                    var service = new RepositoryServiceImpl("session-1");

                    int before = service.GetLatestVersion();
                    broker.Transaction.Begin();
                    broker.Add(new VideoNetworkDataObject { LocalHostIPv4Address = "127.0.0.1" });
                    broker.Transaction.Commit();

                    Assert.Equal(before + 1, service.GetLatestVersion());
                }
            }
        }

        /// <summary>
        /// The repository's client side (237's WcfElementProviderService) sends each key with its set type, which
        /// combines style and option; such a key must cross the service's data contract.
        /// </summary>
        [Fact]
        public void AKeyOfTheLatestTypeSetCrossesTheContractWithItsSetType()
        {
            var setKey = new SetKey { _TypeCode = (global::ObjectRepository.Types.TypeCode)0x308F87B98DE11DDAUL, Option = SetOption.IncludeDeleted };
            var serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(RepositoryKey));
            var stream = new MemoryStream();

            serializer.WriteObject(stream, new RepositoryKey { SetType = setKey.GetSetType(), Style = (int)setKey.Style });
            stream.Position = 0;

            Assert.Equal(setKey.GetSetType(), ((RepositoryKey)serializer.ReadObject(stream)).SetType);
        }
    }
}
