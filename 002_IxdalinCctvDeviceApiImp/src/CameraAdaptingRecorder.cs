using System;
using System.Net;
using System.Net.NetworkInformation;
using Ixdalin.Utilities;

namespace Ixdalin.Cctv.DeviceApi.Imp
{
    /// <summary>
    /// Class supporting IVideoApi.IRecorder and IVideoApi.IRcorderType interfaces.
    /// </summary>
    /// <remarks>This class is used in place of a true recorder device type in certain cases where a recorder is not
    /// available, but is required. It also initializes the recorder type to indicate a "DirectConnect" case.</remarks>
    internal class CameraAdaptingRecorder: IRecorder, INetworkDevice
    {
        /// <summary>
        /// Class supporting IVideoApi.IRecorderType interface.
        /// </summary>
        private class RuntimeRecorderType: IRecorderType
        {
            private readonly ICamera camera;
            private readonly RecorderDeviceType recorderDeviceType;

            public RuntimeRecorderType(ICamera camera, RecorderDeviceType recorderDeviceType)
            {
                this.camera = camera;
                this.recorderDeviceType = recorderDeviceType;
            }

            /// <summary>
            /// Indicates if the UIP Transport Library is able to handle the protocol 
            /// used by this camera.
            /// </summary>
            public bool IsVideoApiCompatible
            {
                get { return this.camera.Type.IsVideoApiCompatible; }
            }

            /// <summary>
            /// The protocol that has to be used to connect to the device.
            /// For most cases, it is the same as StreamingProtocol.
            /// </summary>
            public string Protocol
            {
                get { return this.camera.Type.Protocol; }
            }

            public string DeviceType
            {
                get { return this.camera.Type.DeviceType; }
            }

            public RecorderDeviceType RecorderDeviceType
            {
                get { return this.recorderDeviceType; }
            }
        }

        private readonly ICamera camera;
        private readonly RuntimeRecorderType runtimeRecorderType;
        
        public CameraAdaptingRecorder(ICamera camera, RecorderDeviceType recorderDeviceType)
        {
            this.camera = camera;
            this.runtimeRecorderType = new RuntimeRecorderType(camera, recorderDeviceType);
        }

        // takes the value of the camera's ID
        Guid IRecorder.ID
        {
            get { return this.camera.ID; }
        }
        
        /// <summary>
        /// Gets the instance id (combining local device id and server id) of the device.
        /// </summary>
        public InstanceId InstanceId
        {
            get { return camera.InstanceId; }
        }

        /// <summary>
        /// An IVideoApi.IRecorderType instance that gets the runtime recorder type.
        /// </summary>
        IRecorderType IRecorder.Type
        {
            get { return runtimeRecorderType; }
        }

        /// <summary>a method that returns null</summary>
        /// <returns>null</returns>
        public IRecorder GetFailover()
        {
            // no failover devices on this one, returning null
            return null;
        }

        string INetworkDevice.NetworkAddress
        {
            get { return this.camera.NetworkAddress; }
        }

        NetworkCredential INetworkDevice.Credentials
        {
            get { return this.camera.Credentials; }
        }
    }
}
