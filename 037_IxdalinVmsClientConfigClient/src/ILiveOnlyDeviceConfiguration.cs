using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi.Config;
using ObjectRepository;

namespace Ixdalin.Vms.Client.ConfigClient
{
    /// <summary>
    /// A kind of live-only (not recorded) device in the configuration client: the devices of all kinds under the
    /// live-only node, adding one of its kind, and the repository object the live-only devices hang under.
    /// </summary>
    public interface ILiveOnlyDeviceConfiguration
    {
        IEnumerable<IConfigurableEncoder> AllDevices { get; }

        bool TryCreateLiveOnlyDevice(out IConfigurableEncoder liveOnlyDevice);

        DataObject RetrieveFeatureDataObject();
    }
}
