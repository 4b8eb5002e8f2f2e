/*
 * Contract for depositing EscrowData under a session id and trying to release it by that id.
 */
namespace Ixdalin.Vms.Backend.Shared.WebServiceFramework
{
    public interface ISessionEscrowAgent
    {      
        void DepositSessionInEscrow(string sessionId, EscrowData escrowData);

        bool TryReleaseSessionFromEscrow(string sessionId, out EscrowData escrowDataOut);
    }
}
