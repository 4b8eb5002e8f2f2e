using Ixdalin.Utilities;
using Ixdalin.VideoSDK;
using Ixdalin.VideoSDK.Device;

namespace Ixdalin.Vms.Config.Scan
{
    /// <summary>
    /// Provides the discovery mode.
    /// </summary>
    internal class DiscoveryModeProvider
    {
        /// <summary>
        /// The mode is read from configuration once per process and cached in static fields, so a
        /// changed setting takes effect only after restart; the check is not synchronized.
        /// </summary>
        private static bool isInitialized;
        private static DeviceDiscoveryModeEnum mode;

        /// <summary>
        /// Gets the device discovery mode.
        /// </summary>
        /// <value>
        /// The device discovery mode.
        /// </value>
        internal DeviceDiscoveryModeEnum Mode
        {
            get
            {
                if (!isInitialized)
                {
                    mode = Initialize();
                    isInitialized = true;
                }

                return mode;
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private DeviceDiscoveryModeEnum Initialize()
        {
            // Cross-subnet scanning defaults to on when the key is absent, selecting XML responses
            // over the standard mode.
            if (ConfigReader.GetBool("EnableCrossSubnetScan", true))
            {
                return DeviceDiscoveryModeEnum.XML_RESPONSES;
            }
            return DeviceDiscoveryModeEnum.STANDARD;
        }
    }
}
