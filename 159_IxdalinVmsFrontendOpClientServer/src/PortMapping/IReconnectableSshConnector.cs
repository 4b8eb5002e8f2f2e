using Ixdalin.Vms.Core;
using Rebex.Net;

namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement.PortMapping
{
    /// <summary>
    /// What the SSH connection watchdog needs of a connector: test, state and reopening the tunnel.
    /// </summary>
    public interface IReconnectableSshConnector
    {
        bool TestSshConnection();

        SshState GetSshConnectionState();

        AuthenticationResult ReopenSshTunnel();
    }
}
