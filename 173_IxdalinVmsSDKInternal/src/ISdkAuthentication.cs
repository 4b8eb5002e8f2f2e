namespace Ixdalin.Vms.SDK.Internal
{
    /// <summary>
    /// Authentication interface used as common interface for all providers
    /// </summary>
    internal interface ISdkAuthentication
    {
        /// <summary>
        ///	Start authentication
        ///	</summary>
        ///	<param name="userName">User name</param>
        ///	<param name="password">Password</param>
        ///	<param name="ticket">Ticket</param>
        ///	<returns>Authentication structure</returns>
        bool Authenticate(string userName, string password, byte[] ticket);

        /// <summary>
        /// Check if the user has the right to run it.
        /// </summary>
        bool IsAuthenticatedSession { get; }

        /// <summary>
        ///	Get Ticket that must be used for authentication
        ///	</summary>
        ///	<returns>Ticket</returns>
        byte[] GetTicket();
    }
}
