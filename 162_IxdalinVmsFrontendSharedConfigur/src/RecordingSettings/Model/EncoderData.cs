/*
 * Holds one encoder's identity, platform and capability data, together with the cameras attached
 * to it. The camera list starts empty and callers fill it. Platform names are produced on each
 * read from the stored platform ids through EncoderPlatformNameProvider, and CameraData uses them
 * for its stream labels.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Ixdalin.VideoSDK.Device;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model
{
    public class EncoderData
    {
        #region Constructors

        public EncoderData()
        {
            Cameras = new List<CameraData>();
        }

        #endregion Constructors

        #region Public Properties

        public bool IsOnvifEncoder { get; set; }

        public int DeviceType { get; set; }

        public bool HasAudio { get; set; }

        public int VariantId { get; set; }

        public string EncoderName { get; set; }

        public string EncoderFamily { get; set; }

        public DevicePlatformEnum DevicePlatformId { get; set; }

        public string DevicePlatform => EncoderPlatformNameProvider.PlatformName(DevicePlatformId);

        public EncoderPlatformEnum EncoderPlatformId { get; set; }

        public string EncoderPlatform => EncoderPlatformNameProvider.PlatformName(EncoderPlatformId);

        public EncoderType EncoderType { get; set; }

        public List<CameraData> Cameras { get; private set; }

        public IList<LiveStreamEnum> PossibleLiveStreamValues { get; set; }

        public bool UsesH265 { get; set; }

        public NetworkCredential Credentials { get; set; }

        #endregion Public Properties

        #region Public Methods

        public bool IsLiveStreamPossible(LiveStreamEnum stream)
        {
            // Scans the allowed values one by one. PossibleLiveStreamValues is not set by the
            // constructor, so it must be assigned before this is called.
            foreach (LiveStreamEnum i in PossibleLiveStreamValues)
            {
                if (stream == i)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsVideoJet8000Type()
        {
            try
            {
                // Converts the stored int to DeviceTypeEnum. Only the six listed members give true
                // and every other value gives false. Any exception from the conversion is
                // swallowed and also gives false.
                var deviceTypeEnum = (DeviceTypeEnum)Enum.ToObject(typeof(DeviceTypeEnum), DeviceType);
                switch (deviceTypeEnum)
                {
                    case DeviceTypeEnum.VJT8000:
                    case DeviceTypeEnum.VJC8000:
                    case DeviceTypeEnum.VJT8000DSP:
                    case DeviceTypeEnum.VJC8000DSP:
                    case DeviceTypeEnum.VJT8000PARENT:
                    case DeviceTypeEnum.VJC8000PARENT:
                        return true;
                }
            }
            catch
            {
                // Well nothing to do here if DeviceTypeEnum cannot be created from the value
            }

            return false;
        }

        #endregion Public Methods
    }
}
