using System;
using System.Collections;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Client.ConfigClient.Application
{
    /// <summary>
    /// The user authentication as the configuration client knows it (the reports, 122, print the logged-on user's
    /// login name from its authentication context). The client authenticates through its log-on to the server, not
    /// through this service, so the other members are not supported.
    /// </summary>
    public class ConfigClientUserAuthentication : IUserAuthenticationService
    {
        public Hashtable GetAuthenticationContext()
        {
            return ConfigClientSessionContext.LoginName == null ? null : new Hashtable { { "LoginName", ConfigClientSessionContext.LoginName } };
        }

        public AuthenticationResult Authenticate(object credentials, AuthApplicationType appType)
        {
            throw new NotSupportedException();
        }

        public AuthenticationResult Authenticate(AuthenticationMode authenticationMode, UserCredentials userCredentials, AuthApplicationType authApplicationType, ref Guid firstUserGroupId, ref Guid fourEyesPairGroupGuid)
        {
            throw new NotSupportedException();
        }

        public AuthenticationResult TryAuthenticate(AuthenticationMode authenticationMode, UserCredentials credentials1, UserCredentials credentials2, AuthApplicationType appType, out UserDetails userDetails)
        {
            throw new NotSupportedException();
        }

        public byte[] GetTicket(AuthApplicationType appType)
        {
            throw new NotSupportedException();
        }

        public AuthenticationResult Authenticate(byte[] ticket)
        {
            throw new NotSupportedException();
        }

        public AuthenticationResult Authenticate(object credentials, byte[] ticket)
        {
            throw new NotSupportedException();
        }

        public AuthenticationResult Authenticate(object credentials1, object credentials2, byte[] ticket)
        {
            throw new NotSupportedException();
        }

        public Hashtable GetSessionContext()
        {
            throw new NotSupportedException();
        }

        public void SetLogoffReason(LogoffReason logoffReason)
        {
            throw new NotSupportedException();
        }
    }
}
