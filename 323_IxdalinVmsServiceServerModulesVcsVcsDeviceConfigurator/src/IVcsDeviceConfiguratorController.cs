using System;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;

namespace Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator
{
    /// <summary>
    /// The server's controller of the VCS device configurator: reads from the devices on request.
    /// </summary>
    public interface IVcsDeviceConfiguratorController
    {
        /// <summary>
        /// Starts reading the firmware version of the device; false when that is not possible now (then no callback
        /// follows).
        /// </summary>
        bool ReadFirmwareVersion(string protocol, string deviceIp, Action<VcsFirmwareReadResponse> callback);
    }
}
