namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// How the server checks the credentials of a session (single user, four eyes, remote user group, local system).
    /// </summary>
    public enum AuthenticationMode
    {
        SingleUser = 0,
        FourEyes,
        ExplicitPassword = SingleUser,
        LocalSystem = 2,
        RemoteUserGroupCredentials = LocalSystem,
        Named = SingleUser,
        Clear = 3,
        // The authentication helper (151) names the same modes by the groups they admit: a user of any group
        // (single user), the admin, the config client, a remote user group (188's LocalSystem mode).
        AsAnyGroup = SingleUser,
        OnlyAdmin = 7,
        OnlyConfigClient = 8,
        OnlyForRemote = LocalSystem,
    }
}
