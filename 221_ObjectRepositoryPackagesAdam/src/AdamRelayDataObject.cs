/*
 * One relay of a digital I/O box, stored as a repository data object with a persisted DeviceId.
 * Its network address and credentials are not stored. They come from the parent box when that
 * parent implements INetworkDevice, and otherwise are empty.
 */
using System.Net;
using System.Reflection;
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Adam
{
    [DataClass(typeof(AdamPackage), TypeKey = "DigitalIORelayDataObject")]
    public class AdamRelayDataObject : RelayDataObject, IDeviceWithId, INetworkDevice
    {
        /// <summary>
        /// AdamPackage.Upgrade uses this limit to remove any relays past index 17 when upgrading to
        /// major version 2.
        /// </summary>
        public const int MaxRelays = 18;

        [DataMember]
        public int DeviceId
        {
            get { return (int)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        public string NetworkAddress
        {
            get
            {
                var device = Parent as INetworkDevice;
                return device == null ? string.Empty : device.NetworkAddress;
            }
        }

        public NetworkCredential Credentials
        {
            get
            {
                var device = Parent as INetworkDevice;
                // Without a network-device parent, a new empty NetworkCredential is returned
                // instead of null.
                return device == null ? new NetworkCredential() : device.Credentials;
            }
        }
    }
}
