using System;
using System.Net;
using ObjectRepository.Packages.VideoSDK;

namespace Ixdalin.Cctv.DeviceApi.Imp
{
    /// <summary>
    /// Microphone and speaker of a VideoSDK camera (its VideoSDKAudioDataObject).
    /// </summary>
    /// <remarks>Obtained through <see cref="IDeviceConfigurationService.GetMicrophone(ICamera)"/> and <see cref="IDeviceConfigurationService.GetSpeaker(ICamera)"/>.</remarks>
    internal class VideoSdkAudioDevice : IMicrophone, ISpeaker, INetworkDevice
    {
        private readonly VideoSDKAudioDataObject audioDevice;
        private readonly StreamingProtocol? streamingProtocol;

        public VideoSdkAudioDevice(ICamera camera, VideoSDKAudioDataObject audioDevice)
        {
            this.Camera = camera;
            this.audioDevice = audioDevice;
        }

        public VideoSdkAudioDevice(ICamera camera, VideoSDKAudioDataObject audioDevice, StreamingProtocol streamingProtocol)
            : this(camera, audioDevice)
        {
            this.streamingProtocol = streamingProtocol;
        }

        /// <summary>The camera the audio device belongs to.</summary>
        public ICamera Camera { get; private set; }

        /// <summary>Replaces the audio device's network address when set (a speaker address of its encoder).</summary>
        public string NetworkAddressOverride { get; set; }

        Guid IMicrophone.ID
        {
            get { return audioDevice.Id; }
        }

        ICameraType IMicrophone.Type
        {
            get { return Camera.Type; }
        }

        int IMicrophone.InputNumber
        {
            get { return audioDevice.AudioNumber; }
        }

        /// <summary>The protocol passed in, else the one of the camera's type (server or application configuration).</summary>
        public StreamingProtocol StreamingProtocol
        {
            get { return streamingProtocol ?? Camera.Type.StreamingProtocol; }
        }

        public string NetworkAddress
        {
            get { return string.IsNullOrEmpty(NetworkAddressOverride) ? audioDevice.NetworkAddress : NetworkAddressOverride; }
        }

        public NetworkCredential Credentials
        {
            get { return audioDevice.Credentials; }
        }
    }
}
