/*
 * Gets remote objects through a bouncer service found at a given URI, requesting each one by the
 * simple name of its interface type. That is also how it runs ticket authentication. The bouncer
 * proxy and its URI are static and shared by all calls. They are replaced whenever a call passes a
 * different URI. The RSA instance is also shared, and every decryption loads the key into it
 * again.
 */
namespace Ixdalin.Vms.SDK.Internal
{
    using System;
    using System.Runtime.Remoting;
    using System.Security.Cryptography;

    internal class RemoteServiceProvider
    {
        /// <summary>
        /// RSA key XML that DecryptTicket loads to decrypt tickets from the server.
        /// </summary>
        private const string sdkKey = "YOUR_SDK_PRIVATE_RSA_KEY_XML";

        private static IServiceBouncerService bouncer;
        private static string bouncerUri;
        /// <summary>
        /// The 1024-bit key created here is replaced by FromXmlString before each Decrypt.
        /// </summary>
        private static readonly RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024);

        /// <summary>
        /// Decrypts cipher using private key.
        /// </summary>
        /// <param name="ticket">
        /// The cipher.
        /// </param>
        /// <param name="key">
        /// private key
        /// </param>
        /// <returns>
        /// Decrypted text
        /// </returns>
        private static byte[] DecryptTicket(byte[] ticket, string key)
        {
            rsa.FromXmlString(key);
            // true selects OAEP padding, so the ticket must have been encrypted with OAEP for the
            // matching public key.
            return rsa.Decrypt(ticket, true);
        }

        /// <summary>Authenticates this with the specified user name, password, and ticket.</summary>
        /// <param name="remoteUri">URL of the remote.</param>
        /// <param name="username">User name.</param>
        /// <param name="password">Password.</param>
        /// <returns>True/False</returns>
        public static bool Authenticate(string remoteUri, string username, string password)
        {
            var ticketAuthentication = GetObject<ITicketBasedAuthentication>(remoteUri);
            if (ticketAuthentication == null)
            {
                // Returned when the bouncer reports it is disabled, because GetObject then yields
                // null.
                return false;
            }

            // this is special user credentials, which should be serialized instead of serializing username and password separately
            var userCredentials = new SdkUserCredentials(username, password);

            // Decrypt the ticket with the private key and then authenticate with this ticket and the encrypted credentials
            // here we will get if the user credentials are valid or not
            var authenticationResult = ticketAuthentication.Authenticate(userCredentials, DecryptTicket(ticketAuthentication.GetTicket(), sdkKey));
            return authenticationResult;
        }

        /// <summary>
        ///  Check if the session is authenticated
        /// </summary>
        /// <param name="remoteUri">URL of the remote.</param>
        /// <returns>True or False.</returns>
        public static bool IsAuthenticatedSession(string remoteUri)
        {
            var ticketAuthentication = GetObject<ITicketBasedAuthentication>(remoteUri);
            return ticketAuthentication != null && ticketAuthentication.IsAuthenticatedSession;
        }

        public static T GetObject<T>(string remoteUri)
        {
            var type = typeof(T);
            // remoteUri is joined directly to the service name, so it must end with its path
            // separator.
            if (remoteUri != bouncerUri)
            {
                bouncerUri = remoteUri;
                // Activator.GetObject only builds a proxy. The server is first contacted when
                // Enabled is read below.
                bouncer = (IServiceBouncerService)Activator.GetObject(typeof(IServiceBouncerService), bouncerUri + "ServiceBouncerService.rem");
            }

            if (bouncer.Enabled)
            {
                // type.Name is the name without its namespace, for example
                // "ITicketBasedAuthentication". The cast throws if the returned object does not
                // implement T.
                MarshalByRefObject mbr = bouncer.RequestService(type.Name);
                return (T)(object)mbr;
            }

            // Unboxing null works only for reference types, so T must be a class or an interface.
            return (T)(object)null;
        }
    }
}
