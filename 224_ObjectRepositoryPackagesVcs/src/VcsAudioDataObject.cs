/*
 * Declares a Vcs-package audio data class that adds nothing to its VideoSDK base.
 */
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Vcs
{
    [DataClass(typeof(VcsPackage))]
    public class VcsAudioDataObject : VideoSDKAudioDataObject
    {
    }
}
