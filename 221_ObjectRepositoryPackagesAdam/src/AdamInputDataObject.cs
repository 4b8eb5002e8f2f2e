/*
 * One input of a digital I/O box, stored as a repository data object with a persisted DeviceId.
 * Its network address and credentials are not stored. They come from the parent when the parent
 * implements INetworkDevice, so every input of a box shares that box's connection details.
 */
using System.Net;
using System.Reflection;
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Adam
{
    [DataClass(typeof(AdamPackage), TypeKey = "DigitalIOInputDataObject")]
    public class AdamInputDataObject : InputDataObject, IDeviceWithId, INetworkDevice
    {
        /// <summary>
        /// AdamPackage.Upgrade uses this limit to drop any inputs past index 17 when moving to
        /// major version 2.
        /// </summary>
        public const int MaxInputs = 18;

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
                // When there is no network-device parent, the result is an empty string rather
                // than null.
                return device == null ? string.Empty : device.NetworkAddress;
            }
        }

        public NetworkCredential Credentials
        {
            get
            {
                var device = Parent as INetworkDevice;
                return device == null ? new NetworkCredential() : device.Credentials;
            }
        }
    }
}
