// Stand-in for Microsoft.Owin.Hosting and Microsoft.Owin.Host.HttpListener, which no package registry serves.
// Does: WebApp.Start<TStartup>(url) makes the startup, calls its Configuration(IAppBuilder), and serves the pipeline
// it built on a System.Net.HttpListener for that URL prefix (http or https, "+" for every address) until the returned
// object is disposed; an exception in the pipeline gives a 500. Does not: take StartOptions, several URLs, or other
// servers. On Mono an https prefix needs the port's certificate in ~/.config/.mono/httplistener (<port>.cer, .pvk).
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using Owin;

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        public static IDisposable Start<TStartup>(string url)
        {
            object startup = Activator.CreateInstance(typeof(TStartup), true);
            MethodInfo configuration = typeof(TStartup)
                .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == "Configuration" && m.GetParameters().Length == 1
                                     && m.GetParameters()[0].ParameterType == typeof(IAppBuilder));
            if (configuration == null)
            {
                throw new EntryPointNotFoundException($"{typeof(TStartup).FullName} has no Configuration(IAppBuilder) method.");
            }

            var builder = new AppBuilder();
            configuration.Invoke(startup, new object[] { builder });
            return new OwinHttpListener(url.EndsWith("/") ? url : url + "/", builder.Build());
        }
    }

    internal sealed class OwinHttpListener : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly OwinMiddleware application;

        public OwinHttpListener(string prefix, OwinMiddleware application)
        {
            this.application = application;
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(AcceptLoopAsync);
        }

        private async Task AcceptLoopAsync()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    continue;
                }

                var unused = Task.Run(() => ProcessAsync(context));
            }
        }

        private async Task ProcessAsync(HttpListenerContext listenerContext)
        {
            var context = new OwinContext(listenerContext.Request);
            try
            {
                await application.Invoke(context);
            }
            catch (Exception)
            {
                context.Response.StatusCode = 500;
                context.Response.Headers.Clear();
                context.Response.Body.SetLength(0);
            }

            var response = listenerContext.Response;
            try
            {
                response.StatusCode = context.Response.StatusCode;
                if (context.Response.ReasonPhrase != null)
                {
                    response.StatusDescription = context.Response.ReasonPhrase;
                }

                foreach (var header in context.Response.Headers)
                {
                    if (string.Equals(header.Key, "Content-Length", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        response.ContentType = string.Join(", ", header.Value);
                        continue;
                    }

                    foreach (var value in header.Value)
                    {
                        response.AddHeader(header.Key, value);
                    }
                }

                // The whole response body is already held in memory when it gets here. Its full
                // length is sent as Content-Length before one copy, where the real HttpListener
                // host can stream the body.
                var body = context.Response.Body;
                response.ContentLength64 = body.Length;
                body.Position = 0;
                await body.CopyToAsync(response.OutputStream);
            }
            finally
            {
                response.Close();
            }
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }
}
