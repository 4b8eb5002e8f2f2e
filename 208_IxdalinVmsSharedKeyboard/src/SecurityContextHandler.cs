/*
 * Authenticates a keyboard user under a security context of its own and logs that context out
 * again later. Authenticate first drops any earlier context through Remove. It then builds a new
 * context string, sets it on the current thread and authenticates password credentials for the
 * keyboard application type. On failure it removes the context again and flags the credentials as
 * invalid. Remove sends null credentials under the stored context and then puts back whatever
 * context the calling thread had.
 */
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Service.Service.Shared.Services;
using log4net;

namespace Ixdalin.Vms.Shared.Keyboard
{
    internal class SecurityContextHandler : ICredentialProvider
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SecurityContextHandler));
        private const AuthApplicationType AuthType = AuthApplicationType.Keyboard;
        private UserCredentials userCredentials;

        public string SecurityContext { get; private set; }

        public bool Authenticate(string user, string pwd)
        {
            Remove();

            var authService = ServiceProvider.GetObject<IUserAuthenticationService>();
            // Combines the user name with the current time in binary form, so logins by the same
            // user at different instants get different contexts.
            SecurityContext = "KEYBOARD" + user + System.DateTime.Now.ToBinary();
            var localThreadSecurity = ServiceProvider.GetObject<ILocalThreadSecurity>();
            localThreadSecurity.SetCurrentThreadSecurityContext(SecurityContext);
            userCredentials = new PasswordUserCredentials(user, pwd);
            
            if (authService.Authenticate(userCredentials,AuthType) == AuthenticationResult.Successful)
                return !(HasInvalidUserCredentials = false);
            
            Logger.WarnFormat("Keyboard authentication for user '{0}' failed !", user);
            Remove(); 
            return !(HasInvalidUserCredentials = true);

        }

        public void Remove()
        {
            // Returns at once when no context is set, and the context is cleared to empty at the
            // end, so a second Remove does nothing.
            if (string.IsNullOrEmpty(SecurityContext))
                return;

            var localThreadSecurity = ServiceProvider.GetObject<ILocalThreadSecurity>();
            var oldContext = localThreadSecurity.GetCurrentThreadSecurityContext();
            localThreadSecurity.SetCurrentThreadSecurityContext(SecurityContext);
            // Null credentials are sent while the stored context is set on the thread; the
            // previous context is restored right after, so the caller's thread ends with the
            // context it had before.
            ServiceProvider.GetObject<IUserAuthenticationService>().Authenticate(null, AuthType);
            localThreadSecurity.SetCurrentThreadSecurityContext(oldContext);
            SecurityContext = string.Empty;
        }

        public UserCredentials Credentials
        {
            get { return userCredentials; }
        }

        public bool HasInvalidUserCredentials { get; set; }

        public AuthApplicationType ApplicationType 
        {
            get { return AuthType; }
        }
    }
}
