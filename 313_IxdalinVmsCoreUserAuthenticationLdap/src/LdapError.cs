namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Result of an LDAP settings test (LdapServerSettings): an LDAP result code (System.DirectoryServices.Protocols.ResultCode)
    /// or the error code of the connection (LdapException.ErrorCode).
    /// </summary>
    public enum LdapError
    {
        Success = 0
    }
}
