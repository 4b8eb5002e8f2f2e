using System.Linq;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Interfaces;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.Nvr;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Devices
{
    /// <summary>
    /// Keeps mirror VRMs in line with their VRMs. How a mirror follows its VRM is not written yet: a VRM that has a
    /// mirror is logged and left as it is; a VRM without one needs nothing.
    /// </summary>
    public class MirroredVrmManager : IMirroredVrmManager
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(MirroredVrmManager));
        private readonly IObjectBroker broker;

        public MirroredVrmManager(IObjectBroker broker)
        {
            this.broker = broker;
        }

        public void UpdateMirroredVrm(VrmDataObject vrm)
        {
            if (vrm.MirrorVrm != null)
            {
                Logger.WarnFormat("The mirror VRM of {0} is not updated.", vrm.DisplayName);
            }
        }

        public void UpdateAllMirroredVrms()
        {
            foreach (VrmDataObject vrm in this.broker.GetAllObjects<VrmDataObject>().ToList())
            {
                this.UpdateMirroredVrm(vrm);
            }
        }
    }

    /// <summary>
    /// Stand-in for the version checks of VRMs and video streaming gateways: no part connects to such a device to
    /// read its version, so the version stays undetermined (the device tree then shows no version error).
    /// </summary>
    public class UndeterminedVersionChecker : IVrmVersionChecker, Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities.ICheckSoftwareVersion
    {
        public bool IsVrmVersionValid(BaseVrmDataObject vrm, out bool versionUndetermined)
        {
            versionUndetermined = true;
            return true;
        }

        public System.Tuple<Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities.CheckSoftwareVersionResultEnum, string> Check(Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities.ConnectionArg[] connectionArgs, int timeoutMsec, out bool versionUndetermined)
        {
            versionUndetermined = true;
            return System.Tuple.Create(Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities.CheckSoftwareVersionResultEnum.CorrectSoftwareVersion, (string)null);
        }
    }
}
