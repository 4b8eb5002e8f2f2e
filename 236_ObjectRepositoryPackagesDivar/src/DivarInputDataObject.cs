using Ixdalin.Vms.Dvs.Api;
using ObjectRepository.Attributes;
using ObjectRepository.Oda;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.Vms.Events;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.VideoSDK.Events;
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.VideoSDK.Recorder;

namespace ObjectRepository.Packages.Divar
{
	/// <summary>
	/// Adds no members. The type exists so inputs register under DivarPackage and can be owned by a
	/// recorder.
	/// </summary>
	[DataClass(typeof(DivarPackage))]
	public class DivarInputDataObject : VideoSDKInputDataObject
	{
    }
}
