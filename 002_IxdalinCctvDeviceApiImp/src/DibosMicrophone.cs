using System;
using System.Net;
using System.Net.NetworkInformation;
using ObjectRepository.Packages.Dibos;
using Ixdalin.Utilities;

namespace Ixdalin.Cctv.DeviceApi.Imp
{
    /// <summary>
    /// Microphone instance for DiBosCameraDataObject
    /// </summary>
    /// <remarks>IMicrophone instances can be obtained using the <see cref="IDeviceConfigurationService.GetMicrophone(ICamera)"/>method</remarks>
    internal class DibosMicrophone : IMicrophone, INetworkDevice
    {
        private readonly DiBosCameraDataObject diBosCameraDataObject;

        public DibosMicrophone(DiBosCameraDataObject diBosCameraDataObject)
        {
            this.diBosCameraDataObject = diBosCameraDataObject;
        }

        /// <summary>The unique id of the DiBos camera object </summary>
        Guid IMicrophone.ID
        {
            get { return diBosCameraDataObject.Id; }
        }

        /// <summary>An InstanceId (combining device id and server id) for the DiBos camera object whose audio device is returned.</summary>
        public InstanceId InstanceId
        {
            get { return new InstanceId(diBosCameraDataObject.Id, diBosCameraDataObject.ServerId); }
        }

        /// <summary>Provides type information for the DiBos camera object whose audio device is returned.</summary>
        ICameraType IMicrophone.Type
        {
            // Uses the default type, so the streaming protocol is None.
            get { return new DefaultCameraType(); }
        }

        /// <summary>Provides the input number for the DiBos camera object whose audio device is returned.</summary>
        int IMicrophone.InputNumber
        {
            // A DiBos microphone has no input number, so this is always 0.
            get { return 0; }
        }

        /// <summary>
        /// Provides the DiBos COM ProgID of the DiBos camera object whose audio device is returned. 
        /// </summary>
        public string ProgId
        {
            get { return diBosCameraDataObject.ProgId; }
        }

        public StreamingProtocol StreamingProtocol
        {
            get { return new DefaultCameraType().StreamingProtocol; }
        }

        /// <summary>
        /// This method is not implemented.
        /// </summary>
        string INetworkDevice.NetworkAddress
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// This method is not implemented.
        /// </summary>
        NetworkCredential INetworkDevice.Credentials
        {
            get { throw new NotImplementedException(); }
        }
    }
}
