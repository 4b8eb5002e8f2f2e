/*
 * Authenticates incoming REST requests with HTTP Basic credentials, checking them against a
 * credential store keyed by IP address. AuthenticateCoreAsync logs the attempt, throttled per
 * address. It then reads the Authorization header, decodes the username and password through
 * DecodeCredentials, and asks the store whether they match the caller's IP. On success it builds a
 * principal named after the IP, with the Camera role. A missing, malformed or rejected credential
 * yields null, which leaves the request unauthenticated. ApplyResponseChallengeAsync adds a Basic
 * WWW-Authenticate header to 401 responses.
 */
using System;
using System.Security.Claims;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using log4net;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.Infrastructure;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.Rest
{
    internal class BasicAuthenticationHandler : AuthenticationHandler<BasicAuthenticationOptions>
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(BasicAuthenticationHandler));
        /// <summary>
        /// The field is static, so all handler instances share it and the throttling of the log
        /// line holds across requests.
        /// </summary>
        private static readonly Utilities.TraceAccumulator TraceAccumulator = new Utilities.TraceAccumulator();

        private const string AuthorizationHeader = "Authorization";
        private const string AuthenticationType = "Basic";
        private const string CameraRole = "Camera";

        private readonly ICredentialsStorage credentialsStorage;

        public BasicAuthenticationHandler()
        {
            // The store is read from a static on the service host, so that static must be set
            // before the listener receives requests.
            credentialsStorage = TattileAdapterServiceHost.CredentialsStorage;
        }

        protected override async Task<AuthenticationTicket> AuthenticateCoreAsync()
        {
            var ipAddress = Request.RemoteIpAddress;
            // The line is logged only when AccumulateTrace returns false; count then feeds the
            // "since last trace" suffix of the message.
            if (!TraceAccumulator.AccumulateTrace(ipAddress, TimeSpan.FromMinutes(1), out int count))
            {
                Logger.Info($"Authentication request from {ipAddress}" + (count > 0 ? $" (occured {count} times since last trace)" : ""));
            }

            var authHeader = Request.Headers.Get(AuthorizationHeader);
            // The scheme is checked as a case-insensitive prefix, so both "Basic xyz" and "basic
            // xyz" pass this test.
            if (string.IsNullOrEmpty(authHeader) || !authHeader.StartsWith(AuthenticationType, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            // This drops the five-character scheme name and the spaces around the rest, leaving
            // the Base64 text.
            string encodedCredentials = authHeader.Substring(AuthenticationType.Length).Trim();
            (string username, string password) = DecodeCredentials(encodedCredentials);
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                return null;
            }

            // CheckCredentials runs synchronously; Task.FromResult only wraps its result so that
            // it can be awaited.
            bool isSuccess = await Task.FromResult(credentialsStorage.CheckCredentials(ipAddress, username, password));
            if (isSuccess)
            {
                // The name claim is the caller's IP address rather than the username, and every
                // authenticated caller gets the Camera role.
                var claimsIdentity = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, ipAddress), new Claim(ClaimTypes.Role, CameraRole) }, AuthenticationType);
                Request.User = new ClaimsPrincipal(claimsIdentity);
                return new AuthenticationTicket(claimsIdentity, new AuthenticationProperties());
            }

            return null;
        }

        protected override Task ApplyResponseChallengeAsync()
        {
            // A challenge is added only to 401 responses, and only when LookupChallenge finds one
            // for this middleware's authentication type and mode.
            if (Response.StatusCode == 401)
            {
                var challenge = Helper.LookupChallenge(Options.AuthenticationType, Options.AuthenticationMode);
                if (challenge != null)
                {
                    Response.Headers.AppendValues("WWW-Authenticate", AuthenticationType);
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns (null, null) for text that is not valid Base64, and for decoded text that does
        /// not split on ':' into exactly two parts; for example, "user:pa:ss" gives three parts, so
        /// a password containing a colon fails decoding.
        /// </summary>
        private (string username, string password) DecodeCredentials(string credentials)
        {
            string decodedString;
            try
            {
                byte[] bytes = Convert.FromBase64String(credentials);
                decodedString = Encoding.UTF8.GetString(bytes);
            }
            catch (FormatException)
            {
                return (null, null);
            }
            catch (ArgumentException)
            {
                return (null, null);
            }

            string[] parts = decodedString.Split(':');
            if (parts.Length == 2)
            {
                return (parts[0], parts[1]);
            }
            return (null, null);
        }
    }
}
