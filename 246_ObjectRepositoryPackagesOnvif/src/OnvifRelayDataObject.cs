using System.Net;
using System.Reflection;

using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;

using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Onvif
{
    /// <summary>
    /// OnvifRelayDataObject type.
    /// </summary>
    [DataClass(typeof(OnvifPackage))]
    public class OnvifRelayDataObject : RelayDataObject, INetworkDevice
    {
        /// <summary>
        /// The index of the relay in the device.
        /// </summary>
        [DataMember]
        public int RelayNumber
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// The number of the relay connection mapping in the VSG.
        /// </summary>
        [DataMember]
        public int VsgRelayId
        {
            // Gateway slot number, 1 to 255, assigned by OnvifDataObjectHelper or by the upgrade
            // to major version 5. It is separate from RelayNumber on the device.
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// The unique relay reference. Used by the VSG to identify the relay.
        /// </summary>
        [DataMember]
        public string TokenName
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// From <see cref="INetworkDevice" />: The IP address of the relay.
        /// </summary>
        public string NetworkAddress
        {
            // Address and credentials always come from the parent encoder; see
            // GetParentOnvifEncoder for the cast.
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
            // A direct cast: a parent that is not an OnvifEncoderDataObject throws
            // InvalidCastException, and a null parent makes the callers above throw
            // NullReferenceException.
            return (OnvifEncoderDataObject)Parent;
        }
    }
}
