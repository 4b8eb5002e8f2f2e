namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// The reachability of a device as the last ping found it.
    /// </summary>
    public enum State
    {
        Unknown,
        Invalid,
        Alive,
        NotAlive,
        NotAvailable,
        Ok,
        Connected,
        Disconnected,
        Unaccessible,
    }

    /// <summary>
    /// Whether the stored credentials of a device were accepted the last time they were tried.
    /// </summary>
    public enum AuthenticationState
    {
        UnknownAuthentication,
        Unknown,
        Ok,
        Valid,
        Authorized,
        Unauthorized,
        AccessLocked,
        NotApplicable,

        // A scanned device's (125): it answered without credentials, or asks for them.
        NotAvailable,
        MustAuthenticate,
        Authenticated,
        NotAuthenticated,

        // An encoder added by a scan that still waits for its first password (045).
        PasswordPending,
    }

    /// <summary>
    /// Whether a device has been assigned (to a recorder, a site or a monitor group).
    /// </summary>
    public enum AssignmentState
    {
        NotAssigned,
        IsAssigned,
    }
}
