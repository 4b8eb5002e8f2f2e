using System.Net;

namespace Ixdalin.Vms.Backend.SshServer
{
    /// <summary>
    /// Checks the user name and password an SSH client logs on with; true accepts the client.
    /// </summary>
    public delegate bool SshUserAuthenticator(string userName, string password, IPAddress clientIpAddress);
}
