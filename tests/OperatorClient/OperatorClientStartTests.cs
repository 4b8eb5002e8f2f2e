using System;
using System.IO;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.ServerManagement;
using Xunit;

namespace Ixdalin.Tests.OperatorClient
{
    /// <summary>
    /// The operator client's start (243): the Authentication wiring makes the server manager the log-on runs
    /// through; choosing the main server makes its proxy, whose configuration copy lives in the server's folder.
    /// </summary>
    public class OperatorClientStartTests
    {
        [Fact]
        public void TheAuthenticationWiringMakesTheServerManagerThatTakesTheMainServer()
        {
            string wiring = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "OpClient", "Authentication.xml");
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup().PushContext(new[] { "file:///" + wiring });

            var manager = ServiceProvider.GetObject<CentralServerManager>("CentralServerManager");
            manager.SetNewMainServer("127.0.0.2", () => System.Threading.CancellationToken.None);

            Assert.Equal("127.0.0.2", manager.MainServerName);
            Assert.True(manager.MainServer.IsMainServer);
            Assert.EndsWith(Path.Combine("127.0.0.2", "OpClientConfiguration", "OperatorClient.Elements.gartevo"), manager.MainServer.GetConfigFileFullPath().Replace('\\', Path.DirectorySeparatorChar));
            Assert.False(manager.ExistsMainServerElements());

            // The configuration mode is process-wide: the tests after this one get it as a fresh process has it.
            Ixdalin.Configuration.ConfigurationMode.SetIpConnection(null);
        }
    }
}
