/*
 * Sums streaming gateway channels across cameras. A camera without a gateway channel adds nothing,
 * an ONVIF channel with its second stream profile set adds two, and any other channel adds one.
 */
using System.Collections.Generic;
using System.Linq;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Packages.Nvr
{
    public static class ChannelsCalculator
    {
        public static int NumberOfChannels(this IEnumerable<CameraDataObject> cameras)
        {
            // Example: a camera without a channel, an ONVIF camera with stream 2 set and a plain
            // camera sum to 0 + 2 + 1 = 3.
            return cameras
                .Where(cam => cam.StreamingGatewayChannel is not null)
                .Select(cam => CalculateChannels(cam.StreamingGatewayChannel))
                .Sum();
        }

        internal static int CalculateChannels(StreamingGatewayChannelDataObject channelDo)
        {
            if (channelDo.IsOnvifCamera && channelDo.Stream2ProfileSet)
            {
                return 2;
            }

            return 1;
        }
    }
}
