using System;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities
{
    /// <summary>What a configured streaming gateway holds: its channels, its VRM ids and its transport encryption.</summary>
    public class StreamingGatewayCapabilities
    {
        public StreamingGatewayCapabilities(int channelCount, Guid vrmDeviceId, Guid savedVrmDeviceId, bool isVrmDevice, bool supportsUDPEncryption)
        {
            ChannelCount = channelCount;
            VrmDeviceId = vrmDeviceId;
            SavedVrmDeviceId = savedVrmDeviceId;
            IsVrmDevice = isVrmDevice;
            SupportsUDPEncryption = supportsUDPEncryption;
        }

        public int ChannelCount { get; }

        /// <summary>The VRM device id of the activated configuration (Guid.Empty when the gateway is not in it).</summary>
        public Guid VrmDeviceId { get; }

        /// <summary>The VRM device id of the configuration being edited.</summary>
        public Guid SavedVrmDeviceId { get; }

        public bool IsVrmDevice { get; }

        public bool SupportsUDPEncryption { get; }
    }
}
