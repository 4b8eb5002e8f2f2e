using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.ServerInformation;
using Ixdalin.Vms.Service.Server.Modules.TimeService;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.WebServices.Contracts.ServerInformation;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.SystemSettings;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.TypeSystem;
using Xunit;

namespace Ixdalin.Tests.WcfServices
{
    public class ServerInformationRun : MarshalByRefObject
    {
        /// <summary>
        /// Wires ServerInformationServiceMgr as P1 does (latest broker, the repository's time settings provider, no
        /// product names), starts it, asks the service over its net.tcp endpoint and shuts it down.
        /// </summary>
        public string[] Run(string file)
        {
            // Registered before storage opens and objects are added.
            TypeManager.RegisterPackage(typeof(CorePackage));
            TypeManager.RegisterPackage(typeof(SystemSettingsPackage));
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    broker.Add(new VideoNetworkDataObject { LocalHostIPv4Address = "127.0.0.1" });
                    broker.Transaction.Commit();

                    // Settings come from the same broker through ObjectRepositorySettingsProvider.
                    var mgr = new ServerInformationServiceMgr(broker, new ObjectRepositorySettingsProvider(broker), new Dictionary<string, string>());
                    mgr.InitializeModule();
                    mgr.StartModule(StartContext.Startup);
                    try
                    {
                        var factory = new ChannelFactory<IServerInformationService>(new NetTcpBinding(SecurityMode.None),
                            new EndpointAddress("net.tcp://127.0.0.1:5410/ServerInformationService"));
                        IServerInformationService client = factory.CreateChannel();
                        Guid serverId = client.GetServerId();
                        NetworkAdapterInfo adapter = client.GetVideoNetworkAdapterInfo();
                        factory.Close();
                        // The asserts rely on this order: index 0 is the served id, 1 the broker's
                        // id, 2 the address, 3 the adapter name.
                        return new[] { serverId.ToString(), broker.ServerId.ToString(), adapter.AddressIpV4, adapter.AdapterName };
                    }
                    finally
                    {
                        mgr.StopModule(StartContext.Destruct);
                        mgr.ShutdownModule();
                    }
                }
            }
        }
    }

    public class ServerInformationServiceTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "si029_" + Guid.NewGuid().ToString("N") + ".gartevo");

        public void Dispose()
        {
            File.Delete(file);
        }

        [Fact]
        public void ServesTheRepositorysServerIdAndFindsTheVideoAdapterByItsAddress()
        {
            string[] result = P1Domain.Create<ServerInformationRun>().Run(file);

            Assert.NotEqual(Guid.Empty.ToString(), result[0]);
            Assert.Equal(result[1], result[0]);
            Assert.Equal("127.0.0.1", result[2]);
            // lo is the name Linux gives the loopback interface.
            Assert.Equal("lo", result[3]);
        }
    }
}
