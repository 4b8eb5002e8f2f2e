namespace Ixdalin.Vms.Core
{
    using System;
    using System.Security;

    /// <summary>
    /// Log-on at a remote site through the account of a user group: UserName is the group's name,
    /// RemoteUserGroupPasswordHash its password hash and LoginUserName the person who logs on.
    /// Password (clear text) is null when only the hash travels.
    /// </summary>
    [Serializable]
    public class RemoteUserGroupCredentials : PasswordUserCredentials
    {
        public RemoteUserGroupCredentials(string userGroupName, byte[] remoteUserGroupPasswordHash, string loginUserName)
            : this(userGroupName, (string)null, remoteUserGroupPasswordHash, loginUserName)
        {
        }

        public RemoteUserGroupCredentials(string userGroupName, SecureString securePassword, byte[] remoteUserGroupPasswordHash, string loginUserName)
            : this(userGroupName, ToPlainString(securePassword), remoteUserGroupPasswordHash, loginUserName)
        {
        }

        public RemoteUserGroupCredentials(string userGroupName, string password, byte[] remoteUserGroupPasswordHash, string loginUserName)
            : base(userGroupName, password)
        {
            RemoteUserGroupPasswordHash = remoteUserGroupPasswordHash;
            LoginUserName = loginUserName;
        }

        public byte[] RemoteUserGroupPasswordHash { get; }

        public string LoginUserName { get; }
    }
}
