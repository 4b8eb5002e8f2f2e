using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.VideoSDK;

namespace ObjectRepository.Packages.Vcs
{
    /// <summary>
    /// Class describing an VCS Relay device.
    /// </summary>
    [DataClass(typeof(VcsPackage))]
    public class VcsRelayDataObject : VideoSDKRelayDataObject { }

    /// <summary>
    /// Class describing an VCS Decoder Relay device.
    /// </summary>
    [DataClass(typeof(VcsPackage))]
    public class VcsDecoderRelayDataObject : VcsRelayDataObject { }

    /// <summary>
    /// Class describing an VCS Encoder Relay device.
    /// </summary>
    [DataClass(typeof(VcsPackage))]
    public class VcsEncoderRelayDataObject : VcsRelayDataObject { }
}
