/*
 * Defines the camera that a recorder holds and stores its video input number through the base
 * indexer, keyed by the accessor method. ParentDevice casts the camera's owner to the recorder
 * type, so a camera is expected to sit under a recorder. The interface sections expose inherited
 * audio and dome members to the video SDK.
 */
using System.Reflection;

using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Divar
{
	[DataClass(typeof(DivarPackage))]
	public class DivarCameraDataObject : CameraDataObject, VideoSDKCameraDataObject, VideoSDKDomeCamera
	{
		#region DataMembers

		[DataMember]
		public int VideoInputNumber
		{
			// The cast unboxes whatever value is stored, so an unset or non-int value throws
			// instead of giving zero.
			get { return (int) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		#endregion

		#region Public Methods

		public VideoSDKConnectable ParentDevice
		{
			get
			{
				// A non-null owner of another type throws InvalidCastException, and a null owner
				// gives null.
				return (DivarRecorderDataObject) ((Composite) this).Owner;
			}
		}

		#endregion

		#region VideoSDKCameraDataObject implementation

		AudioDeviceDataObject VideoSDKCameraDataObject.AudioDevice
		{
			// Explicit implementations map each interface member onto the inherited base property
			// of the same name.
			get { return base.AudioDevice; }
		}

		#endregion

		#region VideoSDKDomeCamera implementation

		bool VideoSDKDomeCamera.IsDomeCamera
		{
			get { return base.IsDomeCamera; }
		}
		int VideoSDKDomeCamera.DomePort
		{
			get { return base.DomePort; }
		}
		string VideoSDKDomeCamera.DomeProtocol
		{
			get { return base.DomeProtocol; }
		}
		int VideoSDKDomeCamera.DomeAddress
		{
			get { return base.DomeAddress; }
		}
		ValueCollection<AuxCommandDataObject> VideoSDKDomeCamera.AuxCommands
		{
			get { return base.AuxCommands; }
		}

		ValueCollection<PredefinedPositionDataObject> VideoSDKDomeCamera.PredefinedPositions
		{
			get { return base.PredefinedPositions; }
		}

		#endregion
	}
}
