using System;
using System.Collections;

namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Defines the method signature for a callback method that is to be called in the event of a session being created.
    /// </summary>
    /// <param name="securityContext"> An identity object that can be used for access control purposes.</param>
    public delegate void SessionCreatedEventHandler(object securityContext);
    /// <summary>
    /// Defines the method signature for a callback method that is to be called in the event of a session being closed or ended.
    /// </summary>
    /// <param name="securityContext"> An identity object that can be used for access control purposes.</param>
    public delegate void SessionShutdownEventHandler(object securityContext);

    /// <summary>
    /// The central server's user authentication (served by Ixdalin.Vms.Server.UserAuthenticationServiceBase):
    /// logs a client session on, hands out session tickets and gives the session's authentication context.
    /// </summary>
    public interface IUserAuthenticationService
    {
        AuthenticationResult Authenticate(object credentials, AuthApplicationType appType);

        AuthenticationResult Authenticate(AuthenticationMode authenticationMode, UserCredentials userCredentials, AuthApplicationType authApplicationType, ref Guid firstUserGroupId, ref Guid fourEyesPairGroupGuid);

        AuthenticationResult TryAuthenticate(AuthenticationMode authenticationMode, UserCredentials credentials1, UserCredentials credentials2, AuthApplicationType appType, out UserDetails userDetails);

        byte[] GetTicket(AuthApplicationType appType);

        AuthenticationResult Authenticate(byte[] ticket);

        AuthenticationResult Authenticate(object credentials, byte[] ticket);

        AuthenticationResult Authenticate(object credentials1, object credentials2, byte[] ticket);

        Hashtable GetAuthenticationContext();

        Hashtable GetSessionContext();

        void SetLogoffReason(LogoffReason logoffReason);
    }
}
