/*
 * Builds an EncoderCapabilities snapshot from a VCS encoder, mostly by reading properties through
 * its EncoderDeviceDataObject base. It also reloads the encoder from the object repository. The
 * capabilities then carry both the stored VRM device id and the one on the passed instance, which
 * CheckAndAssignNewVrmDeviceIdToLatestVcsEncoderIfNecessary may have replaced. Per-camera codec
 * data is keyed by video input number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Accessor;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Extensions
{
	public static class VcsEncoderDeviceExtensions
	{
		public static EncoderCapabilities CreateCapabilities(this VcsEncoderDeviceDataObject vcsEncoder)
		{
			if (vcsEncoder == null)
			{
				throw new ArgumentNullException("vcsEncoder", "VcsEncoderDeviceDataObject vcsEncoder must not be null.");
			}

			// This reload is used only for vrmDeviceId. If the encoder is not in the repository,
			// that id becomes Guid.Empty.
			VcsEncoderDeviceDataObject vcsObjForVrmDeviceId = ObjectRepositoryAccess.Current.GetObjectById<VcsEncoderDeviceDataObject>(vcsEncoder.DataObjectId);

			var deviceType = ((EncoderDeviceDataObject)vcsEncoder).DeviceType;
			var friendlyName = ((EncoderDeviceDataObject)vcsEncoder).FriendlyName;


			// Select is deferred, so input numbers are read when the capabilities enumerate them.
			// Cast throws at that point for a camera that is not ICamera.
			IEnumerable<int> inputNumbers = ((EncoderDeviceDataObject)vcsEncoder).Cameras.Cast<ICamera>().Select(camera => camera.InputNumber);

			int inputsCount = (((EncoderDeviceDataObject) vcsEncoder).Inputs.Count);
			int relaysCount = (((EncoderDeviceDataObject) vcsEncoder).Relays.Count);
			int audioDevicesCount = (((EncoderDeviceDataObject) vcsEncoder).AudioDevices.Count);
			int serialPortsCount = (((EncoderDeviceDataObject) vcsEncoder).SerialPorts.Count);
			var hasAudioDevices = ((EncoderDeviceDataObject) vcsEncoder).AudioDevices.Count > 0;
			var isDomeCamera = vcsEncoder.IsDomeCamera;
			var family = EncoderFamilyNameProvider.GetEncoderFamily(((EncoderDeviceDataObject) vcsEncoder).EncoderFamily);
			var platform = ((EncoderDeviceDataObject) vcsEncoder).Platform;
			var encoderPlatform = ((EncoderDeviceDataObject) vcsEncoder).EncoderPlatform;
			// A delegate is passed so the capabilities can resolve platform names for any platform
			// value, not just this encoder's.
			Func<GenericDevicePlatformEnum, string> encoderPlatformName = platformEnum => EncoderPlatformNameProvider.PlatformName(platformEnum);

			var codecPairRtp2 = vcsEncoder.SupportedCodecs.Any(b => b.Codec2 == 14);
			var panoramicMode = vcsEncoder.PanoramicMode;
			var supportedCodecs = vcsEncoder.SupportedCodecs.Select(item => new CodecPair((uint)item.Codec1, (uint)item.Codec2)).ToList();

			var codecsToLine = GetCodecsToLineFromCamera(vcsEncoder);
			var codecPairsToLine = GetCodecPairsToLineFromCamera(vcsEncoder);
			var dualRecordingCapability = ((EncoderDeviceDataObject) vcsEncoder).DualRecordingCapability;
			var productId = vcsEncoder.ProductId;
			var variantId = vcsEncoder.VariantId;
			var bicomId = vcsEncoder.BicomId;
			var usesH265 = vcsEncoder.UsesH265;
			var speakerAddress = vcsEncoder.SpeakerAddress;
			var vrmDeviceId = vcsObjForVrmDeviceId == null ? Guid.Empty : vcsObjForVrmDeviceId.VrmDeviceId;
			var savedVrmDeviceId = vcsEncoder.VrmDeviceId;
			// The encoder counts as part of the recording tree only when its direct parent is an
			// OperatingVrmDataObject.
			var isPartOfRecordingTree = ((EncoderDeviceDataObject)vcsEncoder).Parent is OperatingVrmDataObject;

			bool supportsUDPEncryption = ((EncoderDeviceDataObject)vcsEncoder).SupportsUDPEncryption;
			var parentFgwGroup = ((EncoderDeviceDataObject)vcsEncoder).Parent as StreamingGatewayDataObject;
			bool isPartOfStreamingGatewayGroup = parentFgwGroup != null;

			return new EncoderCapabilities(deviceType, friendlyName, inputNumbers, inputsCount, relaysCount, 
				audioDevicesCount, serialPortsCount, hasAudioDevices, isDomeCamera, family, platform, encoderPlatform, encoderPlatformName, codecPairRtp2,
				panoramicMode, supportedCodecs, codecsToLine, codecPairsToLine, dualRecordingCapability, 
				productId, variantId, bicomId, usesH265, speakerAddress, vrmDeviceId, savedVrmDeviceId, isPartOfRecordingTree, supportsUDPEncryption, isPartOfStreamingGatewayGroup);
		}

		/// <summary>
		/// Maps each camera's video input number to the profiles of its first and second video
		/// streams. Duplicate input numbers make Dictionary.Add throw. A foreach over a
		/// non-VcsCameraDataObject camera throws InvalidCastException.
		/// </summary>
		private static Dictionary<int, CodecPair> GetCodecsToLineFromCamera(VcsEncoderDeviceDataObject vcsEncoder)
		{
			var codecsToLine = new Dictionary<int, CodecPair>();
			foreach (VcsCameraDataObject cameraDataObject in vcsEncoder.Cameras)
			{
				IVideoStream videoStreamSettings1 = cameraDataObject.VideoStreamSettings(1);
				IVideoStream videoStreamSettings2 = cameraDataObject.VideoStreamSettings(2);
				// Only the second stream may be absent, and it is then recorded as 65535u. Stream
				// 1 must exist.
				codecsToLine.Add(cameraDataObject.VideoInputNumber, new CodecPair((uint)videoStreamSettings1.Profile,
					videoStreamSettings2 != null ? (uint)videoStreamSettings2.Profile : 65535u));
			}

			return codecsToLine;
		}

		/// <summary>
		/// Maps each camera's video input number to its own supported codec pairs, using the same
		/// keys and duplicate rule as GetCodecsToLineFromCamera.
		/// </summary>
		private static Dictionary<int, List<CodecPair>> GetCodecPairsToLineFromCamera(VcsEncoderDeviceDataObject vcsEncoder)
		{
			var codecPairs = new Dictionary<int, List<CodecPair>>();
			foreach (VcsCameraDataObject cameraDataObject in vcsEncoder.Cameras)
			{
				codecPairs.Add(cameraDataObject.VideoInputNumber,
					cameraDataObject.SupportedCodecs.Select(item => new CodecPair((uint)item.Codec1, (uint)item.Codec2)).ToList());
			}

			return codecPairs;
		}
	}
}
