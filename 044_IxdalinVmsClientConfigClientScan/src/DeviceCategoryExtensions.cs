/*
 * Maps a scan device category to its matching AddressTypes value. Alias members share a number
 * with a mapped member, so they map the same way: Camera and Vcs equal OnvifEncoder and Encoder,
 * and StreamingGateway equals Vsg.
 */
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using System;

namespace Ixdalin.Vms.Client.ConfigClient.Scan
{
    public static class DeviceCategoryExtensions
    {
        public static AddressTypes MapToAddressType(this DeviceCategory deviceCategory)
        {
            switch (deviceCategory)
            {
                case DeviceCategory.Encoder:
                    return AddressTypes.Encoder;
                case DeviceCategory.OnvifEncoder:
                    return AddressTypes.OnvifEncoder;
                case DeviceCategory.Decoder:
                    return AddressTypes.Decoder;
                case DeviceCategory.Vrm:
                    return AddressTypes.VrmPrimary;
                case DeviceCategory.Vsg:
                    return AddressTypes.StorageGateway;
                case DeviceCategory.Dvr:
                    return AddressTypes.Dvr;
                case DeviceCategory.VidosNvr:
                    return AddressTypes.VIDOSNVR;
                // Categories with no case throw here: Unknown, VrmPool, Storage,
                // EncoderAndDecoder, DomeCamera and UnintendedDevice. For example, Camera has the
                // value 7, meets the OnvifEncoder case and yields AddressTypes.OnvifEncoder
                // without throwing.
                default:
                    throw new NotImplementedException($"DeviceCategory not (yet) implemented: '{deviceCategory}'");
            }
        }
    }
}
