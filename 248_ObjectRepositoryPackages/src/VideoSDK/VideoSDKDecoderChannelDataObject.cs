/*
 * Describes one decoder channel that has no address or credentials of its own. NetworkAddress and
 * Credentials are read from the parent object, which must implement INetworkDevice. Until such a
 * parent is assigned, reading either property throws NullReferenceException, so the channel must
 * be attached before these properties are used. MonitorNumber is the only value this type adds to
 * the member store.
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
    /// <summary>
    /// The explicit TypeKey "VideoSDKMonitorDataObject" differs from the class name, so this class
    /// is registered under that key and not under its own name.
    /// </summary>
    [DataClass(typeof(VideoSDKPackage), TypeKey = "VideoSDKMonitorDataObject")] // VideoSDKDecoderChannelDataObject renamed
    public abstract class VideoSDKDecoderChannelDataObject : DecoderChannelDataObject, INetworkDevice
    {
        /// <summary>
        /// Gets or sets the monitor number.
        /// </summary>
        /// <value>The monitor number.</value>
        [DataMember]
        public int MonitorNumber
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
                // The "as" cast yields null both when Parent is null and when Parent does not
                // implement INetworkDevice. Both cases throw below.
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
