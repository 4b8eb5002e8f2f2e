using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Packages.Vcs
{
    /// <summary>
    /// VCS device
    /// </summary>
    public interface IVcsDevice
        : ISDKDevice, INetworkDevice, IPingable, IProtectedDevice, VideoSDKConnectable, INamedObject
    {
        /// <summary> Type of device (VCS, ACE or MP equipped). </summary>
        /// <see cref="VcsDeviceTypeEnum"/>
        int DeviceType
        {
            // Holds a VcsDeviceTypeEnum value as an int; it is settable, unlike the other members.
            get;
            set;
        }

        /// <summary> Name of device from ACE UI </summary>
        string VsdkDeviceTypeName
        {
            get;
        }

       /// <summary>Device nice name from config or SDK.</summary>
        string FriendlyName
        {
            get;
        }

       /// <summary>flag: device have audio.</summary>
       bool HasAudio
        {
            get;
        }

       /// <summary>flag: device supports volume setting.</summary>
       bool SupportsVolumeSetting
       {
           get;
       }
    }
}
