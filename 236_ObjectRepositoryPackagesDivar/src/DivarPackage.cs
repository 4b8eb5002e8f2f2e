/*
 * Empty marker type that names the package at version 1.0, and the Divar data classes point to it.
 */
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.VideoSDK;

namespace ObjectRepository.Packages.Divar
{
    [DataPackage(MajorVersion = 1, MinorVersion = 0)]
    public class DivarPackage
    {
    }
}
