/*
 * Carries the outcome of a VRM password change: a success flag, the VRM address, the new password,
 * the changed VRM and its failover VRM. All values are set once in the constructor and are
 * read-only outside it.
 */
using ObjectRepository.Packages.Nvr;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Interfaces
{
    public class VrmPasswordUpdaterResult
    {
        public VrmPasswordUpdaterResult(bool success, string ipAddress, string newPassword, BaseVrmDataObject changedVrm, BaseVrmDataObject failoverVrm)
        {
            Success = success;
            IpAddress = ipAddress;
            NewPassword = newPassword;
            // The changed VRM is exposed as Vrm.
            Vrm = changedVrm;
            FailoverVrm = failoverVrm;
        }

        public bool Success { get; private set; }

        public string IpAddress { get; private set; }

        public string NewPassword { get; private set; }

        public BaseVrmDataObject Vrm { get; private set; }

        public BaseVrmDataObject FailoverVrm { get; private set; }
    }
}
