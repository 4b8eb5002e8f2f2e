using System.Collections.Generic;
using ObjectRepository.Packages.VideoSDK;

namespace Ixdalin.Vms.Config.IdlePinger
{
    /// <summary>
    /// The video SDK devices to ping, enumerated under <see cref="SyncRoot"/>'s owner.
    /// </summary>
    public interface ISDKDeviceEnumerable : IEnumerable<ISDKDevice>
    {
        object SyncRoot { get; }
    }
}
