/*
 * Declares the Vcs package input data class and two subclasses for decoder and encoder inputs;
 * none adds members beyond VideoSDKInputDataObject.
 */
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Vcs
{
    [DataClass(typeof(VcsPackage))]
    public class VcsInputDataObject : VideoSDKInputDataObject
    {
    }

    [DataClass(typeof(VcsPackage))]
    public class VcsDecoderInputDataObject : VcsInputDataObject
    {
    }

    [DataClass(typeof(VcsPackage))]
    public class VcsEncoderInputDataObject : VcsInputDataObject
    {
    }
}
