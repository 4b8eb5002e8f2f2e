using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Onvif
{
    /// <summary>
    /// OnvifAudioDataObject type.
    /// </summary>
    [DataClass(typeof(OnvifPackage))]
    public class OnvifAudioDataObject : VideoSDKAudioDataObject
    {
        /// <summary>
        /// CONSTRUCTOR.
        /// </summary>
        public OnvifAudioDataObject()
        {
        }
    }
}
