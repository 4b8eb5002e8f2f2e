/*
 * OWIN authentication middleware that places BasicAuthenticationHandler in the pipeline; the base
 * class calls CreateHandler to get a new handler for each request.
 */
using Microsoft.Owin;
using Microsoft.Owin.Security.Infrastructure;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.Rest
{
    public class BasicAuthenticationMiddleware : AuthenticationMiddleware<BasicAuthenticationOptions>
    {
        public BasicAuthenticationMiddleware(OwinMiddleware next, BasicAuthenticationOptions options)
            : base(next, options)
        { }

        protected override AuthenticationHandler<BasicAuthenticationOptions> CreateHandler()
        {
            return new BasicAuthenticationHandler();
        }
    }
}
