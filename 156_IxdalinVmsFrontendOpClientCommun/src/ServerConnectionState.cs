namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    /// <summary>
    /// Connection state of one server. Code that switches on this enum must also handle the
    /// account-related states, UserMustChangePassword to PasswordHasExpired, which mark a refused
    /// logon rather than a network fault.
    /// </summary>
    public enum ServerConnectionState
    {
        /// <summary>
        ///     Server is initializing
        /// </summary>
        Initializing,

        /// <summary>
        ///     Server is connected and config is up-to-date
        /// </summary>
        OnlineUpToDateConfig,

        /// <summary>
        ///     Server is connected and new config available. The local config (on client) is out-of-date
        /// </summary>
        OnlineNewConfig,

        /// <summary>
        /// Server is connected with credentials and not connected, state after login token expired and no ssh connection
        /// and no database file at client available. Configuration seems to be outdated.
        /// </summary>
        PartiallyOnlineUpToDateConfig,
        
        /// <summary>
        /// Server is connected with credentials and not connected, state after login token expired and no ssh connection
        /// but a database file at client available
        /// </summary>
        PartiallyOnlineNewConfig,

        /// <summary>
        ///     Server is disconnected
        /// </summary>
        Offline,

        /// <summary>
        ///     Server is connected but no connection, something doesn't match problems
        /// </summary>
        NotAuthorized,

        /// <summary>
        ///     Server is connected but there is no config available to connect
        /// </summary>
        NoConfigAvailable,

        /// <summary>
        ///     Server is connected by there is a license issue
        /// </summary>
        LicenseFeatureFailure,

        /// <summary>
        ///     Connection is forced into offline, no connect attempts will be made
        /// </summary>
        ForcedOffline,

        /// <summary>
        ///     Multiple logon of same opclient user (not operator) on different opclients on a node is denied
        /// </summary>
        MultipleLogonOfOperatorsDenied,

        /// <summary>
        ///     Connection to the client is lost - Opclient can still be used - Can happen with a faulty Network Adapter or connection is not fast
        ///     enough to exchange messages.
        /// </summary>
        Disconnected,

        /// <summary>
        /// The user has logged in, but has forgot the password and uses the defined
        /// default user password and therefore must reset his password.
        /// </summary>
        UserMustChangePassword,

        /// <summary>
        /// Connection could not be established because the user has specified a wrong password for too many tries
        /// and the account is blocked for some time.
        /// </summary>
        WrongPasswordTooManyTimes,

        /// <summary>
        /// Connection could not be established because the user account is disabled.
        /// </summary>
        UserAccountIsDisabled,

        /// <summary>
        /// Connection was not established because the user password has expired.
        /// </summary>
        PasswordHasExpired,

        // The states the server proxies of 159 report (connection, authentication and version checks).
        Online,
        Degraded,
        OnlineConnecting,
        OnlineReconnecting,
        OnlineNotAuthenticated,
        OnlineAuthenticated,
        OnlineAuthenticationFailed,
        OnlineNoData,
        OnlineNoService,
        OnlineUpsell,
        OnlineVersionMisMatch,
        OnlineApplicationMisMatch,
        CdpStateBeingReadFromCentralServer,
        CdpStateBeingReadFromCentralServerWhileNotAuthenticated,
        ServerNotReachable,
        ConfigurationNotAvailable,
        UserCredentialsInvalid,
        ExplicitOffline,
        Detached,
        Unknown,
        ServerNotValidAfterSstoComparison,

        // The state of a server the client has not connected yet (the alarm pull connector subscribes when it leaves it).
        NotConnected,
    }
}
