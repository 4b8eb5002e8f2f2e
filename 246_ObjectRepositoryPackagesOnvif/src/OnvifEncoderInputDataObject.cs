using System.Net;
using System.Reflection;

using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;

using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Onvif
{
    /// <summary>
    /// OnvifEncoderInputDataObject type.
    /// </summary>
    [DataClass(typeof(OnvifPackage))]
    public class OnvifEncoderInputDataObject : InputDataObject, INetworkDevice
    {
        /// <summary>
        /// The index of the input in the device.
        /// </summary>
        [DataMember]
        public int InputNumber
        {
            // The value is stored under the calling property's identity, so renaming the property
            // changes its storage key.
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// The number of the input connection mapping in the VSG.
        /// </summary>
        [DataMember]
        public int VsgInputId
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// The unique input reference. Used by the VSG to identify the input.
        /// </summary>
        [DataMember]
        public string TokenName
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// From <see cref="INetworkDevice" />: The IP address of the input.
        /// </summary>
        public string NetworkAddress
        {
            // Address and credentials always come from the parent encoder, so this input has to
            // sit under an OnvifEncoderDataObject.
            get { return GetParentOnvifEncoder().NetworkAddress; }
        }

        /// <summary>
        /// From <see cref="INetworkDevice" />: The Credentials for authentication to the remote device.
        /// </summary>
        public NetworkCredential Credentials
        {
            get { return GetParentOnvifEncoder().Credentials; }
        }

        /// <summary>
        /// Returns the parent as an OnvifEncoderDataObject.
        /// </summary>
        private OnvifEncoderDataObject GetParentOnvifEncoder()
        {
            // A direct cast: a parent of another type throws InvalidCastException, and a null
            // parent makes the callers above throw NullReferenceException.
            return (OnvifEncoderDataObject)Parent;
        }
    }
}
