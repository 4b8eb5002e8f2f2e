using System.Collections.Generic;
using System.Net;

namespace Ixdalin.HostApplication.ApiHost
{
    /// <summary>
    /// The credentials of one log-on: a user name and password, a second pair for a four-eyes
    /// log-on, or none when the credentials of the Windows session are used.
    /// </summary>
    public class AuthenticationData : List<NetworkCredential>
    {
        public AuthenticationData()
        {
        }

        public AuthenticationData(bool useWindowsSessionCredentials)
        {
            UseWindowsSessionCredentials = useWindowsSessionCredentials;
        }

        public bool UseWindowsSessionCredentials { get; }
    }
}
