using System;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Server
{
    /// <summary>
    /// A user whose authentication failed or whose account was disabled, with the result.
    /// </summary>
    public class UserAuthenticationErrorEventArgs : EventArgs
    {
        public UserAuthenticationErrorEventArgs(string securityContext, string userName, AuthenticationResult result)
        {
            SecurityContext = securityContext;
            UserName = userName;
            Result = result;
        }

        public string SecurityContext { get; }

        public string UserName { get; }

        public AuthenticationResult Result { get; }
    }
}
