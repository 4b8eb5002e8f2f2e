// Stand-in for Microsoft.Owin.Security, which no package registry serves.
// Does: options, tickets and challenges of authentication middleware, and a per-request manager through which
// the Web API glue asks a registered middleware for its caller and adds the authentication types to challenge.
// Does not: sign-in/sign-out grants, cookies, properties' dictionary, or the IAuthenticationManager interface.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.Owin.Security.Infrastructure;

namespace Microsoft.Owin.Security
{
    public enum AuthenticationMode
    {
        /// <summary>The middleware authenticates every request and may challenge every 401.</summary>
        Active,

        /// <summary>The middleware acts only when asked for its authentication type.</summary>
        Passive
    }

    public abstract class AuthenticationOptions
    {
        protected AuthenticationOptions(string authenticationType)
        {
            AuthenticationType = authenticationType;
            AuthenticationMode = AuthenticationMode.Active;
        }

        public string AuthenticationType { get; set; }

        public AuthenticationMode AuthenticationMode { get; set; }
    }

    public class AuthenticationProperties
    {
    }

    public class AuthenticationTicket
    {
        public AuthenticationTicket(ClaimsIdentity identity, AuthenticationProperties properties)
        {
            Identity = identity;
            Properties = properties;
        }

        public ClaimsIdentity Identity { get; }

        public AuthenticationProperties Properties { get; }
    }

    public class AuthenticationResponseChallenge
    {
        public AuthenticationResponseChallenge(string[] authenticationTypes, AuthenticationProperties properties)
        {
            AuthenticationTypes = authenticationTypes;
            Properties = properties;
        }

        public string[] AuthenticationTypes { get; }

        public AuthenticationProperties Properties { get; }
    }

    internal sealed class AuthenticationManager
    {
        private readonly Dictionary<string, AuthenticationHandler> handlers = new Dictionary<string, AuthenticationHandler>(StringComparer.Ordinal);

        public AuthenticationResponseChallenge AuthenticationResponseChallenge { get; set; }

        internal void Register(string authenticationType, AuthenticationHandler handler)
        {
            handlers[authenticationType ?? string.Empty] = handler;
        }

        internal void Unregister(string authenticationType)
        {
            handlers.Remove(authenticationType ?? string.Empty);
        }

        /// <summary>Asks the middleware registered for the type; null when none is registered for this request.</summary>
        public Task<AuthenticationTicket> AuthenticateAsync(string authenticationType)
        {
            return handlers.TryGetValue(authenticationType ?? string.Empty, out var handler)
                ? handler.AuthenticateAsync()
                : Task.FromResult<AuthenticationTicket>(null);
        }

        /// <summary>Adds the type to the challenge applied to a 401, keeping types added before.</summary>
        public void Challenge(string authenticationType)
        {
            var types = AuthenticationResponseChallenge?.AuthenticationTypes ?? new string[0];
            AuthenticationResponseChallenge = new AuthenticationResponseChallenge(
                types.Where(t => t != null).Concat(new[] { authenticationType }).ToArray(),
                AuthenticationResponseChallenge?.Properties ?? new AuthenticationProperties());
        }
    }
}
