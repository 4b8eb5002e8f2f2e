/*
 * Registers the video SDK input type under the Divar package and adds no members of its own.
 */
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Divar
{
	[DataClass(typeof(DivarPackage))]
	public class DivarInputDataObject : VideoSDKInputDataObject
	{
    }
}
