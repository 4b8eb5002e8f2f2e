namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// How the server checks the credentials of a session (single user, four eyes, remote user group, local system).
    /// </summary>
    public enum AuthenticationMode
    {
        SingleUser = 0,
        FourEyes,
        ExplicitPassword,
        RemoteUserGroupCredentials,
        LocalSystem,
        Named,
        Clear,
        AsAnyGroup,
        OnlyAdmin,
        OnlyConfigClient,
        OnlyForRemote,
    }
}
