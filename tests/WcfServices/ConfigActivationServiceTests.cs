/*
 * Runs the configuration activation service through P1Domain.Create and checks what it reports for
 * the configuration's encoders; ConfigActivationRun derives from MarshalByRefObject, so it can be
 * called across application domains. The run adds two encoders to a file-backed repository,
 * commits them, starts the host, queries the net.tcp endpoint once for all devices and once for
 * one address, and always stops and shuts the host down afterwards. The answers come back as plain
 * strings, and the test class owns the repository file and deletes it.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.ConfigActivationService;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.VcsServices;
using Ixdalin.Vms.Shared.WebServices.Contracts.ConfigActivationService;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.TypeSystem;
using Vcs.RcpPlus;
using Xunit;

namespace Ixdalin.Tests.WcfServices
{
    public class ConfigActivationRun : MarshalByRefObject
    {
        /// <summary>
        /// Wires ConfigActivationServiceHost as P1 does (latest broker, the VCS device factory) with two encoders, one
        /// of them an RCP+ stand-in device, and asks the service over its net.tcp endpoint for all and for one address.
        /// </summary>
        public string[] Run(string file)
        {
            RegisterCorePackages.Register();
            TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
            // Only the first encoder's address is added to StandInRcpDevices; the expected result
            // shows that one as Unknown and the other as Unreachable.
            StandInRcpDevices.Add("192.0.2.31");
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    broker.Add(new VcsEncoderDeviceDataObject { DisplayName = "Entrance", NetworkAddress = "192.0.2.31" });
                    broker.Add(new VcsEncoderDeviceDataObject { DisplayName = "Yard", NetworkAddress = "192.0.2.32:1756" });
                    // Committed before the host is created and started.
                    broker.Transaction.Commit();

                    var host = new ConfigActivationServiceHost(broker, new VcsDeviceFactory());
                    host.InitializeModule();
                    // Paired with StopModule(Destruct) and ShutdownModule in the finally block, so
                    // the host is torn down even when a client call fails.
                    host.StartModule(StartContext.Startup);
                    try
                    {
                        var factory = new ChannelFactory<IConfigActivationService>(new NetTcpBinding(SecurityMode.None),
                            new EndpointAddress("net.tcp://127.0.0.1:5424/ConfigActivationService"));
                        IConfigActivationService client = factory.CreateChannel();
                        // Null asks for every device; the second call passes one address with its
                        // port, and only that key is expected back.
                        var all = client.GetDeviceStates(null);
                        var one = client.GetDeviceStates(new[] { "192.0.2.32:1756" });
                        factory.Close();
                        return all.OrderBy(r => r.Key).Select(r => r.Key + " " + r.Value.DisplayName + " " + r.Value.ConfigurationState)
                            .Concat(new[] { string.Join(",", one.Keys) }).ToArray();
                    }
                    finally
                    {
                        host.StopModule(StartContext.Destruct);
                        host.ShutdownModule();
                    }
                }
            }
        }
    }

    public class ConfigActivationServiceTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "ca376_" + Guid.NewGuid().ToString("N") + ".gartevo");

        public void Dispose()
        {
            File.Delete(file);
        }

        [Fact]
        public void ServesTheStatesOfTheConfigurationsEncodersAnsweringOrNotOverRcpPlus()
        {
            string[] result = P1Domain.Create<ConfigActivationRun>().Run(file);

            Assert.Equal(new[] { "192.0.2.31 Entrance Unknown", "192.0.2.32:1756 Yard Unreachable", "192.0.2.32:1756" }, result);
        }
    }
}
