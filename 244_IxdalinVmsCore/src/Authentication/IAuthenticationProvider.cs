using System.Collections;

namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Gives the security context of the calling user's session and the authentication context (the per-session values)
    /// kept for a security context.
    /// </summary>
    public interface IAuthenticationProvider
    {
        object GetSecurityContext();

        Hashtable GetAuthenticationContext(object securityContext);
    }
}
