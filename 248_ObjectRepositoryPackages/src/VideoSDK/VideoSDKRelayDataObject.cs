/*
 * Describes one relay of a device reached through the video SDK. RelayNumber is stored on the
 * object, while NetworkAddress and Credentials come from a parent that implements INetworkDevice.
 * Unlike the input and decoder channel types, this type tolerates a missing parent by returning
 * empty values instead of throwing.
 */
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using System.Net;
using System.Reflection;

namespace ObjectRepository.Packages.VideoSDK
{
    [DataClass(typeof(VideoSDKPackage))]
    public abstract class VideoSDKRelayDataObject : RelayDataObject, INetworkDevice
    {
        [DataMember, AuditTrailMember(DomainType.Configuration, "Number")]
        public int RelayNumber
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gets the network address.
        /// </summary>
        /// <value>The network address.</value>
        [AuditTrailMember(DomainType.NetworkAddress, "NetworkAddress", IncludeMode.HashedValue)]
        public string NetworkAddress
        {
            get
            {
                var networkDevice = Parent as INetworkDevice;
                if (networkDevice != null)
                {
                    return networkDevice.NetworkAddress;
                }
                // When Parent is null or does not implement INetworkDevice, the property returns
                // string.Empty rather than throwing an exception.
                return string.Empty;
            }
        }

        public NetworkCredential Credentials
        {
            get
            {
                var networkDevice = Parent as INetworkDevice;
                if (networkDevice == null)
                {
                    return new NetworkCredential();  // device not yet connected
                }
                return networkDevice.Credentials;
            }
        }
    }
}
