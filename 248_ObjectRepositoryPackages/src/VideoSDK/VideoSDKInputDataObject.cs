/*
 * Describes one input of a device reached through the video SDK. InputNumber is stored on the
 * object itself, while NetworkAddress and Credentials come from the parent, which must implement
 * INetworkDevice. Reading either parent-backed property before such a parent is assigned throws
 * NullReferenceException.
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
    public abstract class VideoSDKInputDataObject : InputDataObject, INetworkDevice
    {
        /// <summary>
        /// Gets the number.
        /// </summary>
        /// <value>The number.</value>
        [DataMember, AuditTrailMember(DomainType.Configuration, "Number")]
        public int InputNumber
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
                // A null Parent and a Parent that does not implement INetworkDevice both give null
                // here and lead to the exception below. The relay type returns empty values in the
                // same situation instead.
                var networkDevice = Parent as INetworkDevice;
                if (networkDevice == null)
                {
                    throw new System.NullReferenceException("Parent is not yet assigned.");
                }
                return networkDevice.NetworkAddress;
            }
        }

        /// <summary>
        /// Gets the network credentials.
        /// </summary>
        /// <value>The network credentials.</value>
        public NetworkCredential Credentials
        {
            get
            {
                var networkDevice = Parent as INetworkDevice;
                if (networkDevice == null)
                {
                    throw new System.NullReferenceException("Parent is not yet assigned.");
                }
                return networkDevice.Credentials;
            }
        }
    }
}
