using System.Net;
using System.Net.NetworkInformation;
using ObjectRepository.Packages.Dvr;
using ObjectRepository.Packages.Vms;
using Ixdalin.Utilities;
using System;

namespace Ixdalin.Cctv.DeviceApi.Imp
{
    /// <summary>
    /// Microphone instance for DvrCameraDataObject
    /// </summary>
    /// <remarks>IMicrophone instances can be obtained using the <see cref="IDeviceConfigurationService.GetMicrophone(ICamera)"/>method</remarks>
    internal class DivarMicrophone : IMicrophone, INetworkDevice
    {
        private readonly DvrCameraDataObject dvrCameraDataObject;
        private readonly AudioDeviceDataObject dvrAudioDeviceDataObject;

        internal DivarMicrophone(DvrCameraDataObject dvrCameraDataObject, AudioDeviceDataObject dvrAudioDeviceDataObject)
        {
            this.dvrAudioDeviceDataObject = dvrAudioDeviceDataObject;
            this.dvrCameraDataObject = dvrCameraDataObject;
        }

        /// <summary>The unique id of the Divar audio device</summary>
        Guid IMicrophone.ID
        {
            get { return dvrAudioDeviceDataObject.Id; }
        }

        /// <summary>An InstanceId (combining device id and server id) for the Divar audio device.</summary>
        public InstanceId InstanceId
        {
            get { return new InstanceId(dvrAudioDeviceDataObject.Id, dvrAudioDeviceDataObject.ServerId); }
        }
        
        /// <summary>Provides type information for the camera the Divar audio device belongs to.</summary>
        ICameraType IMicrophone.Type
        {
            get { return ((ICamera)dvrCameraDataObject).Type; }
        }

        /// <summary>Provides the video input number of the camera the Divar audio device belongs to.</summary>
        int IMicrophone.InputNumber
        {
            get { return dvrCameraDataObject.VideoInputNumber; }
        }

        /// <summary>
        /// Provides the ProgID of the camera the Divar audio device belongs to.
        /// </summary>
        public string ProgId
        {
            get { return dvrCameraDataObject.ProgId; }
        }

        public StreamingProtocol StreamingProtocol
        {
            // Always None, from the default type, not the camera's own protocol.
            get { return new DefaultCameraType().StreamingProtocol; }
        }

        public string NetworkAddress
        {
            get { return dvrCameraDataObject.NetworkAddress; }
        }

        public NetworkCredential Credentials
        {
            get { return dvrCameraDataObject.Credentials; }
        }
    }
}
