namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Defines the possible roles for network share credentials.
    /// 
    /// These roles are based on the usage of the credentials. It is not the real username. 
    /// </summary>
    public enum CredentialRoleEnum
    {
        /// <summary>
        /// Username to access a network share with service level
        /// </summary>
        Service,

        /// <summary>
        /// Username to access a network share with user level
        /// </summary>
        User
    }
}
