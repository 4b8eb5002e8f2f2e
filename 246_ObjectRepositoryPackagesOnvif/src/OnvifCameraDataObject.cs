using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Ixdalin.Cctv.DeviceApi;

using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Onvif
{
    /// <summary>
    /// OnvifCameraDataObject type.
    /// </summary>
    [DataClass(typeof(OnvifPackage))]
    public class OnvifCameraDataObject : CameraDataObject, VideoSDKCameraDataObject, IOnvifCamera, IDomeCamera, IConnectionStringProvider, IDeviceAuxCommandsProvider
    {

        //#################################################################
        // CONSTRUCTOR 
        //#################################################################
        /// <summary>
        ///     CONSTRUCTOR
        /// </summary>
        public OnvifCameraDataObject()
        {
            // Cameras start with no aux command slots. The upgrade to major version 6 sets this to
            // 0 again on stored cameras.
            MaxAuxCommands = 0; // Onvif camera don't support aux commands
        }

        //#################################################################
        // PROPERTIES
        //#################################################################
        /// <summary>
        /// Video Profile token to use in live video configurations. Used only when receiving live mode and alternate recording modes.]
        /// </summary>
        [DataMember]
        public string LiveProfile
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Name of the Profile Token. Used for GUI Display.
        /// </summary>
        [DataMember]
        public string LiveProfileName
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Indicates whether the device must be accessed using an http or https protocol.
        /// </summary>
        [DataMember]
        public bool SecureConnection
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Indicates whether the camera is panoramic (as the streaming gateway channel of an ONVIF camera records it).
        /// </summary>
        [DataMember]
        public bool IsPanoramicCamera
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        ///<inherited />
        protected override int InputNumber
        {
            // Maps the base class's input number to the persisted VideoInputNumber.
            get { return VideoInputNumber; }
        }

        /// <inherited />
        public override string Protocol
        {
            get
            {
                // This follows the camera's own SecureConnection flag, while ConnectionString
                // follows the parent's, so the two can differ.
                if (SecureConnection)
                    return "https";
                else
                    return "http";
            }
        }

        /// <summary>
        /// The unique video Input identifier.
        /// </summary>
        /// <remarks>This number is not necessarily sequential when monitor specific Inputs.</remarks>
        [DataMember]
        public int VideoInputNumber
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets the parent device of the camera.
        /// </summary>
        public VideoSDKConnectable ParentDevice
        {
            // A direct cast, so a parent that is not a VideoSDKConnectable throws here. ProgId and
            // ConnectionString both depend on it.
            get { return (VideoSDKConnectable)Parent; }
        }

        //#################################################################
        // OVERRIDDEN PROPERTIES
        //#################################################################
        /// <inherited />
        public override string ProgId
        {
            get
            {
                return ParentDevice.ProgId;
            }
        }


        /// <inherited />
        protected override bool IsVideoApiCompatible
        {
            get
            {
                // if device is an onvif stream, supports video api
                return true;
            }
        }

        /// <summary>
        /// Gets the Camera Device Type.
        /// </summary>
        protected override string DeviceType
        {
            get
            {
                // Any parent other than an ONVIF encoder yields an empty device type instead of an
                // exception.
                var parentDevice = this.ParentDevice as OnvifEncoderDataObject;
                if (parentDevice == null)
                    return string.Empty;
                else
                    return parentDevice.VsdkDeviceTypeName;
            }
        }

        /// <inherited />
        public override StreamingProtocol StreamingProtocol
        {
            get
            {
                // An assigned gateway channel's protocol takes precedence over the base setting.
                return ((StreamingGatewayChannel != null) ? StreamingGatewayChannel.StreamingProtocol : base.StreamingProtocol);
            }
        }

        /// <summary>
        /// Gets the collection of DeviceAuxCommandDataObject.
        /// </summary>
        [DataMember(typeof(DeviceAuxCommandDataObject))]
        public ValueCollection<DeviceAuxCommandDataObject> DeviceAuxCommands
        {
            // Each read wraps the same stored value in a new collection object.
            get { return new ValueCollection<DeviceAuxCommandDataObject>(this[MethodBase.GetCurrentMethod()], this); }
        }

        /// <summary>
        /// Gets the assigned AUX commands codes collection in the order index.
        /// </summary>
        public IEnumerable<string> GetDeviceAuxCommandsCollection()
        {
            // Codes come back sorted by OrderIndex, not by insertion order; entries with equal
            // indexes keep their stored order because OrderBy is stable.
            return DeviceAuxCommands.OrderBy(command => command.OrderIndex).Select(command => command.Code);
        }

        /// <summary>
        /// See <see cref="IConnectionStringProvider.ConnectionString" />
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // Uses the parent device's connection string, so every camera on one encoder
                // shares it.
                return ParentDevice.ConnectionString;
            }
        }
    }
}
