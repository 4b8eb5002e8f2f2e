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
    }
}
