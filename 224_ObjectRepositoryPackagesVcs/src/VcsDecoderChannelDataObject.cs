/*
 * Registers the VideoSDK decoder channel as a Vcs package data class under the type key
 * VcsMonitorDataObject, adding no members.
 */
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Vcs
{
    [DataClass(typeof(VcsPackage), TypeKey = "VcsMonitorDataObject")]
    public class VcsDecoderChannelDataObject : VideoSDKDecoderChannelDataObject
    { }
}
