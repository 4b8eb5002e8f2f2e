using System;
using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Capabilities;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Onvif;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.DeviceFactory
{
    /// <summary>
    /// Gives the cameras, relays and inputs of an encoder assigned to a video streaming gateway their gateway
    /// channels (045's gateway adapter). How a gateway's channels are made is in no file, so none of this is supported.
    /// </summary>
    public static class VsgDeviceFactory
    {
        public static void CreateChannelsAndAssignCameras<T>(LiveConnectModeEnum mode, IEnumerable<T> cameras, StreamingProtocol protocol, bool multicast,
            int firstLineNumber, IVsgOnvifEncoderCapabilities capabilities = null)
        {
            throw new NotSupportedException("A gateway's channels are made in no file.");
        }

        public static void AssignGatewayRelays(OnvifEncoderDataObject encoder, IList<int> lineNumbers, IList<string> sourceTokens)
        {
            throw new NotSupportedException("A gateway's relays are made in no file.");
        }

        public static void AssignGatewayInputs(OnvifEncoderDataObject encoder, IList<int> lineNumbers, IList<string> sourceTokens)
        {
            throw new NotSupportedException("A gateway's inputs are made in no file.");
        }
    }
}
