/*
 * Builds the OWIN pipeline for the camera listener. The Basic authentication middleware is
 * registered first. Web API follows, with JSON as its only formatter, the custom exception logger,
 * and a filter that accepts only the Basic identity.
 */
using System.Web.Http;
using System.Web.Http.ExceptionHandling;
using Owin;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.Rest
{
    internal class TattileListenerStartup
    {
        public void Configuration(IAppBuilder appBuilder)
        {
            var config = new HttpConfiguration();
            config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{id}", new { id = RouteParameter.Optional });
            config.Formatters.Clear();
            config.Formatters.Add(new System.Net.Http.Formatting.JsonMediaTypeFormatter());
            config.Services.Replace(typeof(IExceptionLogger), new RestExceptionLogger());
            
            // Principals set by the host are cleared, so only the identity from the Basic
            // middleware counts for [Authorize].
            config.SuppressDefaultHostAuthentication();
            config.Filters.Add(new HostAuthenticationFilter("Basic"));

            appBuilder.Use<BasicAuthenticationMiddleware>(new BasicAuthenticationOptions());
            appBuilder.UseWebApi(config);
        }
    }
}
