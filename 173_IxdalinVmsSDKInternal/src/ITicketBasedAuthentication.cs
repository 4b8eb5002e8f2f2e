/*
 * Remote contract for ticket authentication. The caller fetches a ticket, then sends it back
 * together with the credentials to Authenticate. IsAuthenticatedSession then reports the state of
 * the session.
 */
namespace Ixdalin.Vms.SDK.Internal
{
#pragma warning disable 1591

    /// <summary>
    /// Authentication interface
    /// </summary>
    internal interface ITicketBasedAuthentication
    {
        /// <summary>
        /// Check if the user has the right to run it.
        /// </summary>
        bool IsAuthenticatedSession { get; }

        /// <summary>
        /// Check if the user belongs to the correct group.
        /// </summary>
        /// <param name="credentials">
        /// The credentials.
        /// </param>
        /// <param name="ticket">
        /// The ticket.
        /// </param>
        /// <returns>
        /// True if the user is in the right group.
        /// </returns>
        bool Authenticate(SdkUserCredentials credentials, byte[] ticket);

        /// <summary>
        /// RemoteServiceProvider decrypts the result with its RSA key before passing it back to
        /// Authenticate.
        /// </summary>
        byte[] GetTicket();
    }

#pragma warning restore 1591
}
