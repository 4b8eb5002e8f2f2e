// Stand-in for Microsoft.Owin.Security.Infrastructure, which no package registry serves.
// Does: an authentication middleware makes one handler a request; the handler is registered for its type, an Active
// handler authenticates the request before the rest of the pipeline runs (the result is computed once and shared
// with later asks), and after the pipeline the handler may add its challenge to the buffered response.
// Does not: put the authenticated identity on Request.User itself (the callers' handler does), handle requests
// (InvokeAsync), or apply sign-in/sign-out grants.
using System;
using System.Threading.Tasks;

namespace Microsoft.Owin.Security.Infrastructure
{
    public abstract class AuthenticationMiddleware<TOptions> : OwinMiddleware where TOptions : AuthenticationOptions
    {
        protected AuthenticationMiddleware(OwinMiddleware next, TOptions options) : base(next)
        {
            Options = options ?? throw new ArgumentNullException(nameof(options));
        }

        public TOptions Options { get; set; }

        public override async Task Invoke(OwinContext context)
        {
            AuthenticationHandler<TOptions> handler = CreateHandler();
            await handler.InitializeAsync(Options, context);
            try
            {
                await Next.Invoke(context);
            }
            finally
            {
                await handler.TeardownAsync();
            }
        }

        protected abstract AuthenticationHandler<TOptions> CreateHandler();
    }

    public abstract class AuthenticationHandler
    {
        private Task<AuthenticationTicket> authenticate;
        private AuthenticationOptions baseOptions;

        protected OwinContext Context { get; private set; }

        protected OwinRequest Request => Context.Request;

        protected OwinResponse Response => Context.Response;

        protected SecurityHelper Helper { get; private set; }

        internal async Task BaseInitializeAsync(AuthenticationOptions options, OwinContext context)
        {
            baseOptions = options;
            Context = context;
            Helper = new SecurityHelper(context);
            context.Authentication.Register(options.AuthenticationType, this);
            if (options.AuthenticationMode == AuthenticationMode.Active)
            {
                await AuthenticateAsync();
            }
        }

        internal async Task TeardownAsync()
        {
            try
            {
                await ApplyResponseChallengeAsync();
            }
            finally
            {
                Context.Authentication.Unregister(baseOptions.AuthenticationType);
            }
        }

        internal Task<AuthenticationTicket> AuthenticateAsync()
        {
            return authenticate ?? (authenticate = AuthenticateCoreAsync());
        }

        protected abstract Task<AuthenticationTicket> AuthenticateCoreAsync();

        protected virtual Task ApplyResponseChallengeAsync()
        {
            return Task.CompletedTask;
        }
    }

    public abstract class AuthenticationHandler<TOptions> : AuthenticationHandler where TOptions : AuthenticationOptions
    {
        protected TOptions Options { get; private set; }

        internal Task InitializeAsync(TOptions options, OwinContext context)
        {
            Options = options;
            return BaseInitializeAsync(options, context);
        }
    }

    public struct SecurityHelper
    {
        private readonly OwinContext context;

        public SecurityHelper(OwinContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// The challenge that applies to a middleware of this type: one naming the type, or, when no challenge names
        /// any type, an Active middleware's default challenge. Null when the challenge is for other types only or, for a
        /// Passive middleware, when no type is named.
        /// </summary>
        public AuthenticationResponseChallenge LookupChallenge(string authenticationType, AuthenticationMode authenticationMode)
        {
            var challenge = context.Authentication.AuthenticationResponseChallenge;
            var types = challenge?.AuthenticationTypes;
            if (types == null || types.Length == 0)
            {
                return authenticationMode == AuthenticationMode.Active
                    ? challenge ?? new AuthenticationResponseChallenge(null, new AuthenticationProperties())
                    : null;
            }

            foreach (var type in types)
            {
                if (string.Equals(type, authenticationType, StringComparison.Ordinal))
                {
                    return challenge;
                }
            }

            return null;
        }
    }
}
