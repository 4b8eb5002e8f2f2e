using System;
using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Capabilities;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Onvif;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.DeviceFactory
{
    /// <summary>Makes the data objects of ONVIF devices found by a scan (045).</summary>
    public static class OnvifDeviceFactory
    {
        private const string OnvifProgId = "GCA.ONVIF.DeviceProxy";

        /// <summary>
        /// A new ONVIF encoder at the URL's address with its credentials, maker, model, firmware, streaming settings
        /// and the maker's default event definition, and one camera per given video input number.
        /// </summary>
        public static OnvifEncoderDataObject CreateEncoder(string displayName, DeviceUrl configUrl, IEnumerable<int> cameras, int audioInputs,
            int alarmInputs, int numOfRelays, string manufacturer, string model, string firmware, IList<string> auxiliaryCommands,
            EventDefinitionProvider eventDefinitionProvider, bool encodeClip, StreamingProtocol streamingProtocol, bool multicast,
            OnvifProfileUsage profileUsage, bool isNativeGateway)
        {
            var encoder = new OnvifEncoderDataObject
            {
                ProgId = OnvifProgId,
                NetworkAddress = configUrl.NetworkAddress,
                DisplayName = string.IsNullOrEmpty(displayName) ? configUrl.NetworkAddress : displayName,
                UserName = configUrl.UserName,
                Password = configUrl.Password,
                Manufacturer = manufacturer,
                Model = model,
                Firmware = firmware,
                StreamingProtocol = streamingProtocol,
                IsMulticast = multicast,
                OnvifProfileUsage = profileUsage,
                EventDefinition = eventDefinitionProvider.FindDefaultEventDefinition(manufacturer, model)
            };
            foreach (var input in cameras)
            {
                encoder.Cameras.Add(new OnvifCameraDataObject { VideoInputNumber = input, DisplayName = string.Format("Camera {0} ({1})", input, encoder.NetworkAddress) });
            }

            return encoder;
        }

        /// <summary>The capabilities a gateway keeps of an attached ONVIF encoder. How they are made is in no file.</summary>
        public static IVsgOnvifEncoderCapabilities CreateVsgOnvifEncoderCapabilities(OnvifEncoderDataObject encoder)
        {
            throw new NotSupportedException("The gateway's ONVIF encoder capabilities are in no file.");
        }
    }
}
