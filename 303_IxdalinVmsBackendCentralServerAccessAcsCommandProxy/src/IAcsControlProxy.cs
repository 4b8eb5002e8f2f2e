using Ixdalin.Vms.Shared.WebServices.Contracts;

namespace Ixdalin.Vms.Backend.CentralServer.Access.AcsCommandProxy
{
    /// <summary>
    /// Sends commands and queries to the access control systems of the configuration.
    /// </summary>
    public interface IAcsControlProxy
    {
        /// <summary>
        /// One result per query, in query order.
        /// </summary>
        CredentialHolderResult[] GetCredentialHolderInfos(CredentialHolderQueryParameters[] credentialHoldersId);

        void GrantAccess(System.Guid acsServerId, System.Guid acsReaderId);

        void GrantAccess(System.Guid acsServerId, System.Guid acsReaderId, string credentialId);

        void DenyAccess(System.Guid acsServerId, System.Guid acsReaderId, string credentialId);

        void LockDoor(System.Guid acsServerId, System.Guid doorId);

        void UnlockDoor(System.Guid acsServerId, System.Guid doorId);

        void SecureDoor(System.Guid acsServerId, System.Guid doorId);

        void OpenRelay(System.Guid acsServerId, System.Guid relayId);

        void CloseRelay(System.Guid acsServerId, System.Guid relayId);
    }
}
