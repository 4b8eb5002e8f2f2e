using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Linq;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Tests.WcfServices;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using ObjectRepository;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using WcfUserNameLogon;
using Xunit;

namespace Ixdalin.Tests.Authentication
{
    /// <summary>The repository access of P1's wiring, serving the given broker as the latest configuration.</summary>
    internal class RepositoryAccess : RealProxy
    {
        private readonly ObjectBroker broker;
        private readonly Database database;

        public RepositoryAccess(ObjectBroker broker, Database database = null) : base(typeof(IObjectRepositoryAccess))
        {
            this.broker = broker;
            this.database = database;
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var type = ((MethodInfo)call.MethodBase).ReturnType;
            object result = type == typeof(ObjectBroker) ? broker : type == typeof(Database) ? database ?? new Database(new FileStorage()) : null;
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    public class AuthenticationRun : MarshalByRefObject
    {
        /// <summary>
        /// Starts the user authentication and the authentication service with P1's object definitions (217's wiring,
        /// its coordinator cut to these two) and P1's endpoint (213's app.config), then logs on over net.tcp with the
        /// given passwords; returns each result and, for a log-on, the session's user name.
        /// </summary>
        public string[] Run(string file, string[] passwords) => Run(file, () => passwords.Select(password => LogOn("anna", password)).ToArray());

        /// <summary>
        /// A new system's first log-on: the package's Admin (a hash string, an empty password to be changed) logs on
        /// with the empty and a wrong password, changes the empty password through P1's user authentication (188's
        /// sessionless change, as the clients' change-password dialogs reach it), then logs on with the new one and
        /// the empty one again.
        /// </summary>
        public string[] RunFirstLogOn(string file, string newPassword) => Run(file, () =>
        {
            var changePassword = ServiceProvider.GetObject<ISessionlessChangePassword>("UserAuthenticationService");
            return new[]
            {
                LogOn("Admin", string.Empty), LogOn("Admin", "Wrong-1"), changePassword.ChangePassword("Admin", "Wrong-1", newPassword).ToString(),
                changePassword.ChangePassword("Admin", string.Empty, "admin").ToString(),
                changePassword.ChangePassword("Admin", string.Empty, newPassword).ToString(), LogOn("Admin", newPassword), LogOn("Admin", string.Empty)
            };
        });

        protected static string[] Run(string file, Func<string[]> logOns, string services = "UserAuthenticationService;AuthenticationServiceHost")
        {
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(file);
                using (var broker = new ObjectBroker(storage))
                {
                    UserMaker.AddAnna(broker);
                    // The latest broker stays in a transaction, as 237's repository access keeps it.
                    broker.Transaction.Begin();
                    ObjectRepositoryAccess.OverrideObjectRepositoryAccessImplementation((IObjectRepositoryAccess)new RepositoryAccess(broker, new Database(storage)).GetTransparentProxy());
                    var wiring = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "CentralServer.xml"));
                    wiring.Root.Elements().First(e => (string)e.Attribute("id") == "StartCoordinator").Element("constructor-arg")
                        .SetAttributeValue("value", services);
                    string wiringFile = file + ".xml";
                    wiring.Save(wiringFile);
                    ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { wiringFile });

                    var coordinator = ServiceProvider.GetObject<IStartCoordinator>();
                    coordinator.PerformInit();
                    coordinator.PerformStartup();
                    try
                    {
                        return logOns();
                    }
                    finally
                    {
                        coordinator.PerformShutdown();
                        File.Delete(wiringFile);
                    }
                }
            }
        }

        protected static string LogOn(string userName, string password)
        {
            var binding = new CustomBinding(new UserNameLogonBindingElement(), new BinaryMessageEncodingBindingElement(), new TcpTransportBindingElement());
            var factory = new ChannelFactory<IAuthenticationService>(binding, new EndpointAddress("net.tcp://127.0.0.1:5390/AuthenticationService"));
            factory.SetClientCredentials(AuthApplicationType.ManagementClient, new UserCredentials { Name = userName, Password = password });
            IAuthenticationService channel = factory.CreateChannel();
            ICommunicationObject communicationObject = channel.GetCommunicationObject();
            AuthenticationResult result = ClientCredentialsHelper.Authenticate(communicationObject, communicationObject.Open);
            string answer = result == AuthenticationResult.Success ? result + " " + channel.GetAuthenticatedSessionInfo().FirstUserName : result.ToString();
            factory.Abort();
            return answer;
        }
    }

    public class AuthenticationServiceTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "auth021_" + Guid.NewGuid().ToString("N") + ".gartevo");

        public void Dispose()
        {
            File.Delete(file);
        }

        [Fact]
        public void AUserLogsOnThroughTheAuthenticationServiceAndAWrongPasswordIsRefused()
        {
            string[] results = P1Domain.Create<AuthenticationRun>().Run(file, new[] { UserMaker.Password, "Wrong-1" });

            Assert.Equal(new[] { "Success anna", "AccessDenied" }, results);
        }

        [Fact]
        public void ANewSystemsAdminChangesItsEmptyPasswordAndLogsOnWithTheNewOne()
        {
            string[] results = P1Domain.Create<AuthenticationRun>().RunFirstLogOn(file, "Admin-Pass-1");

            Assert.Equal(new[] { "UserMustChangePassword", "AccessDenied", "WrongOldPassword", "NewPasswordTooShort", "Ok", "Success Admin", "AccessDenied" }, results);
        }
    }
}
