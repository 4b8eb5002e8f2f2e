/*
 * Starts the central server's user authentication and system settings services from the wiring
 * file in the output folder, with the start coordinator limited to those two, and calls the
 * settings service as a logged-on administrator. SystemSettingsRun adds the user to a file-backed
 * repository, routes global repository access to its broker, saves a modified copy of the wiring
 * next to the repository file, pushes it as the context, and then initializes and starts the
 * coordinator. The client authenticates over a custom binding (user name logon, binary encoding,
 * TCP) and the run returns the access level and computer name; shutdown and deleting the wiring
 * copy happen in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Linq;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.Authentication;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using Ixdalin.Vms.Shared.WebServices.Contracts.SystemSettings;
using ObjectRepository;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using WcfUserNameLogon;
using Xunit;

namespace Ixdalin.Tests.WcfServices
{
    public class SystemSettingsRun : MarshalByRefObject
    {
        /// <summary>
        /// Starts the user authentication and the system settings web service (223) with P1's object definitions
        /// (217's wiring, its coordinator cut to these two) and P1's endpoint (213's app.config), logs "anna" (an
        /// administrator) on over net.tcp and returns her access level and the computer name the service reads.
        /// </summary>
        public string[] Run(string file)
        {
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var broker = new ObjectBroker(storage))
                {
                    // The user is added before the transaction begins and before repository access
                    // is overridden.
                    UserMaker.AddAnna(broker);
                    broker.Transaction.Begin();
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new RepositoryAccess(broker).GetTransparentProxy());
                    var wiring = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "CentralServer.xml"));
                    // Only the first StartCoordinator definition's constructor-arg is rewritten;
                    // its value becomes the semicolon-separated pair of services to start.
                    wiring.Root.Elements().First(e => (string)e.Attribute("id") == "StartCoordinator").Element("constructor-arg")
                        .SetAttributeValue("value", "UserAuthenticationService;SystemSettingsWebService");
                    // Saved as file + ".xml" beside the repository file, so the context provider
                    // loads it from disk.
                    wiring.Save(file + ".xml");
                    ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { file + ".xml" });
                    var coordinator = ServiceProvider.GetObject<IStartCoordinator>();
                    coordinator.PerformInit();
                    coordinator.PerformStartup();
                    try
                    {
                        var binding = new CustomBinding(new UserNameLogonBindingElement(), new BinaryMessageEncodingBindingElement(), new TcpTransportBindingElement());
                        var factory = new ChannelFactory<ISystemSettingsService>(binding, new EndpointAddress("net.tcp://127.0.0.1:5416/SystemSettingsService"));
                        // The credentials name the management client application type and the
                        // password UserMaker set for the user.
                        factory.SetClientCredentials(AuthApplicationType.ManagementClient, new UserCredentials { Name = "anna", Password = UserMaker.Password });
                        ISystemSettingsService service = factory.CreateChannel();
                        ICommunicationObject channel = service.GetCommunicationObject();
                        // Open runs through ClientCredentialsHelper.Authenticate, before the first
                        // service call.
                        ClientCredentialsHelper.Authenticate(channel, channel.Open);
                        string[] answers = { service.GetAccessLevel().ToString(), service.GetComputerName() };
                        // Abort tears the factory down without a graceful close.
                        factory.Abort();
                        return answers;
                    }
                    finally
                    {
                        // Runs even if a call fails; the wiring copy is deleted afterwards, while
                        // the repository file is left to the test's Dispose.
                        coordinator.PerformShutdown();
                        File.Delete(file + ".xml");
                    }
                }
            }
        }
    }

    public class SystemSettingsServiceTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "ss223_" + Guid.NewGuid().ToString("N") + ".gartevo");

        public void Dispose()
        {
            File.Delete(file);
        }

        /// <summary>The server runs elevated (as root under Mono), so an administrator may read and write.</summary>
        [Fact]
        public void ALoggedOnAdministratorReadsTheComputerNameWithReadAndWriteAccess()
        {
            string[] answers = P1Domain.Create<SystemSettingsRun>().Run(file);

            // Environment.MachineName is read in the test's domain and compared with the name the
            // service returns.
            Assert.Equal(new[] { "ReadAndWrite", Environment.MachineName }, answers);
        }
    }
}
