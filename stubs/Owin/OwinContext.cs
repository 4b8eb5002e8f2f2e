// Stand-in for the request/response model of Microsoft.Owin, which no package registry serves.
// Does: holds one HTTP exchange taken from System.Net.HttpListener (method, URL, headers, body, caller address, user)
// and a buffered response (status, headers, body) that the host writes back once the whole pipeline has run.
// Does not: stream the response, offer the OWIN environment dictionary, cookies, forms or the other Katana helpers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Principal;
using System.Threading.Tasks;

namespace Microsoft.Owin
{
    public abstract class OwinMiddleware
    {
        protected OwinMiddleware(OwinMiddleware next)
        {
            Next = next;
        }

        protected OwinMiddleware Next { get; set; }

        public abstract Task Invoke(OwinContext context);
    }

    public class OwinContext
    {
        internal OwinContext(HttpListenerRequest request)
        {
            Request = new OwinRequest(request);
            Response = new OwinResponse();
            Authentication = new Security.AuthenticationManager();
        }

        public OwinRequest Request { get; }

        public OwinResponse Response { get; }

        internal Security.AuthenticationManager Authentication { get; }
    }

    public class OwinRequest
    {
        internal OwinRequest(HttpListenerRequest request)
        {
            Method = request.HttpMethod;
            Uri = request.Url;
            Body = request.InputStream;
            RemoteIpAddress = request.RemoteEndPoint?.Address.ToString();
            Headers = new HeaderDictionary();
            foreach (string name in request.Headers.AllKeys)
            {
                Headers.AppendValues(name, request.Headers.GetValues(name));
            }
        }

        public string Method { get; }

        public Uri Uri { get; }

        public Stream Body { get; }

        public string RemoteIpAddress { get; }

        public HeaderDictionary Headers { get; }

        public IPrincipal User { get; set; }
    }

    public class OwinResponse
    {
        public int StatusCode { get; set; } = 200;

        public string ReasonPhrase { get; set; }

        public HeaderDictionary Headers { get; } = new HeaderDictionary();

        public Stream Body { get; } = new MemoryStream();
    }

    public class HeaderDictionary : Dictionary<string, string[]>
    {
        public HeaderDictionary() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        /// <summary>Returns the header's values joined with ", ", or null if the header is absent.</summary>
        public string Get(string key)
        {
            return TryGetValue(key, out var values) ? string.Join(", ", values) : null;
        }

        public void AppendValues(string key, params string[] values)
        {
            var list = new List<string>();
            if (TryGetValue(key, out var existing))
            {
                list.AddRange(existing);
            }

            list.AddRange(values);
            this[key] = list.ToArray();
        }
    }
}
