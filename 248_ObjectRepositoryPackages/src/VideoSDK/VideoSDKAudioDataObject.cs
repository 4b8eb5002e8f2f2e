/*
 * Describes an audio input that takes its network address from its parent device instead of
 * storing its own. Each read of Credentials returns a fresh, empty credential object.
 */
using System.Net;
using System.Reflection;
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using ObjectRepository.TypeSystem.DataAttributes;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.VideoSDK
{
    [DataClass(typeof(VideoSDKPackage))]
    public class VideoSDKAudioDataObject : AudioDeviceDataObject, INetworkDevice
    {
        [DataMember]
        public virtual int AudioNumber
        {
            get { return (int)base[MethodBase.GetCurrentMethod()]; }
            set { base[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        [AuditTrailMember(DomainType.NetworkAddress, "NetworkAddress", IncludeMode.Always)]
        public string NetworkAddress
        {
            get
            {
                // Parent must implement INetworkDevice. A null parent or a parent of another type
                // makes the getter throw NullReferenceException, so the address can only be read
                // once the audio input is attached to a network device.
                INetworkDevice parent = Parent as INetworkDevice;
                if (parent == null)
                {
                    throw new System.NullReferenceException("Parent is not yet assigned.");
                }
                else
                {
                    return parent.NetworkAddress;
                }
            }
        }

        public NetworkCredential Credentials
        {
            // Each read creates a new NetworkCredential with no user name or password.
            get { return new NetworkCredential(); }
        }
    }
}
