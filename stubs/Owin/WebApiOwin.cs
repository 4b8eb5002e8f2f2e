// Stand-in for System.Web.Http.Owin (package Microsoft.AspNet.WebApi.Owin, not served: it needs Owin), the glue
// between OWIN and the real ASP.NET Web API (Microsoft.AspNet.WebApi.Core from NuGet).
// Does: UseWebApi hands each request to a Web API HttpServer for the configuration, with the OWIN context in the
// request's "MS_OwinContext" property and the request principal bound to the OWIN Request.User, and copies the
// Web API response into the OWIN response. SuppressDefaultHostAuthentication makes the caller anonymous inside
// Web API and, when no filter asked for a challenge, stops Active middleware from challenging a 401.
// HostAuthenticationFilter asks the middleware of its type for the caller and asks it to challenge.
// Does not: stream bodies (requests and responses are buffered), buffer policies, or the other OWIN extensions.
using System;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using System.Web.Http.Routing;
using Microsoft.Owin;
using Microsoft.Owin.Security;

namespace Owin
{
    public static class WebApiAppBuilderExtensions
    {
        /// <summary>
        /// Unlike Web API's own UseWebApi, which throws ArgumentNullException for a null builder,
        /// this stub does not check the builder before calling Use on it.
        /// </summary>
        public static IAppBuilder UseWebApi(this IAppBuilder builder, HttpConfiguration configuration)
        {
            return builder.Use(typeof(HttpMessageHandlerAdapter), new HttpServer(configuration));
        }
    }

    internal sealed class HttpMessageHandlerAdapter : OwinMiddleware
    {
        internal const string OwinContextKey = "MS_OwinContext";

        private readonly HttpServer server;
        private readonly HttpMessageInvoker invoker;

        public HttpMessageHandlerAdapter(OwinMiddleware next, HttpServer server) : base(next)
        {
            this.server = server;
            invoker = new HttpMessageInvoker(server, false);
        }

        public override async Task Invoke(OwinContext context)
        {
            using (var request = new HttpRequestMessage(new HttpMethod(context.Request.Method), context.Request.Uri))
            {
                var content = new StreamContent(context.Request.Body);
                foreach (var header in context.Request.Headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    {
                        content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }

                request.Content = content;
                request.Properties[OwinContextKey] = context;
                request.SetRequestContext(new OwinHttpRequestContext(context, server.Configuration, request));

                // The call is sent with CancellationToken.None, so Web API is not told when the
                // client goes away. The real adapter passes the OWIN request's call-cancelled
                // token.
                using (HttpResponseMessage response = await invoker.SendAsync(request, CancellationToken.None))
                {
                    // The Web API response is always written out, and the next middleware is never
                    // called. The real adapter hands a 404 that no route matched on to the next
                    // middleware.
                    context.Response.StatusCode = (int)response.StatusCode;
                    context.Response.ReasonPhrase = response.ReasonPhrase;
                    foreach (var header in response.Headers)
                    {
                        context.Response.Headers.AppendValues(header.Key, header.Value.ToArray());
                    }

                    if (response.Content != null)
                    {
                        foreach (var header in response.Content.Headers)
                        {
                            context.Response.Headers.AppendValues(header.Key, header.Value.ToArray());
                        }

                        await response.Content.CopyToAsync(context.Response.Body);
                    }
                }
            }
        }

        internal static OwinContext GetOwinContext(HttpRequestMessage request)
        {
            if (request != null && request.Properties.TryGetValue(OwinContextKey, out var value) && value is OwinContext context)
            {
                return context;
            }

            throw new InvalidOperationException("No OWIN context is associated with the request.");
        }
    }

    internal sealed class OwinHttpRequestContext : HttpRequestContext
    {
        private readonly OwinContext context;

        public OwinHttpRequestContext(OwinContext context, HttpConfiguration configuration, HttpRequestMessage request)
        {
            this.context = context;
            Configuration = configuration;
            Url = new UrlHelper(request);
            // The root is always "/" here. The real request context takes it from the OWIN
            // request's PathBase, so links made by Url under a mounted path differ.
            VirtualPathRoot = "/";
            IsLocal = System.Net.IPAddress.TryParse(context.Request.RemoteIpAddress ?? string.Empty, out var address)
                      && System.Net.IPAddress.IsLoopback(address);
        }

        public override IPrincipal Principal
        {
            get { return context.Request.User; }
            set
            {
                context.Request.User = value;
                Thread.CurrentPrincipal = value;
            }
        }
    }

    internal sealed class PassiveAuthenticationMessageHandler : DelegatingHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            OwinContext context = HttpMessageHandlerAdapter.GetOwinContext(request);
            request.GetRequestContext().Principal = new ClaimsPrincipal(new ClaimsIdentity());

            HttpResponseMessage response = await base.SendAsync(request, cancellationToken);

            if (context.Authentication.AuthenticationResponseChallenge == null)
            {
                // A challenge naming no real type: Active middleware find nothing to answer.
                context.Authentication.AuthenticationResponseChallenge =
                    new AuthenticationResponseChallenge(new string[] { null }, new AuthenticationProperties());
            }

            return response;
        }
    }
}

namespace System.Web.Http
{
    public static class OwinHttpConfigurationExtensions
    {
        public static void SuppressDefaultHostAuthentication(this HttpConfiguration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            configuration.MessageHandlers.Insert(0, new Owin.PassiveAuthenticationMessageHandler());
        }
    }

    public class HostAuthenticationFilter : IAuthenticationFilter
    {
        public HostAuthenticationFilter(string authenticationType)
        {
            AuthenticationType = authenticationType ?? throw new ArgumentNullException(nameof(authenticationType));
        }

        public string AuthenticationType { get; }

        public bool AllowMultiple => true;

        public async Task AuthenticateAsync(HttpAuthenticationContext context, CancellationToken cancellationToken)
        {
            OwinContext owinContext = Owin.HttpMessageHandlerAdapter.GetOwinContext(context.Request);
            AuthenticationTicket ticket = await owinContext.Authentication.AuthenticateAsync(AuthenticationType);
            if (ticket?.Identity != null)
            {
                context.Principal = new ClaimsPrincipal(ticket.Identity);
            }
        }

        public Task ChallengeAsync(HttpAuthenticationChallengeContext context, CancellationToken cancellationToken)
        {
            Owin.HttpMessageHandlerAdapter.GetOwinContext(context.Request).Authentication.Challenge(AuthenticationType);
            return Task.CompletedTask;
        }
    }
}
