/*
 * Options for the Basic middleware, which fix the authentication type name to "Basic".
 */
using Microsoft.Owin.Security;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.Rest
{
    public class BasicAuthenticationOptions : AuthenticationOptions
    {
        public BasicAuthenticationOptions() : base("Basic")
        { }
    }
}
