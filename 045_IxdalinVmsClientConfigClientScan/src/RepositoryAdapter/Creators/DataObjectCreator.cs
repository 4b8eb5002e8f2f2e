/*
 * Turns an assigned device from a scan into a configuration data object: a GrbRtsp channel device,
 * a Vcs (BVIP) encoder, an ONVIF encoder or a decoder. CreateEncoderDataObject chooses the branch
 * from the scanned device type and then the device category, builds the object through the Vcs
 * device factory or the ONVIF factory, and then always applies
 * ValueTransfer.UpdateAuthenticationState followed by ValueTransfer.UpdateCredentials. Unknown
 * BVIP types are accepted only when their capabilities describe codecs, and otherwise null is
 * returned to the caller. Display names pass through GetDisplayName, which strips forbidden
 * characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.Vms.Client.ConfigClient.Scan.Augmentation;
using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
using Ixdalin.Vms.Config.DeviceFactory;
using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Capabilities;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Onvif;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using Ixdalin.Vms.Config.VcsConfigHelper;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter.Creators
{
   internal static class DataObjectCreator
   {
	   /// <summary>
	   /// Records why an unknown device was rejected, keyed by its network address.
	   /// </summary>
	   private static readonly ILog Logger = LogManager.GetLogger(typeof(DataObjectCreator));
	   /// <summary>
	   /// Shared factory singleton used for BVIP encoders, decoders and type or variant lookups.
	   /// </summary>
	   private static readonly VcsDeviceFactory DeviceFactory = VcsDeviceFactory.Instance;

	   /// <summary>
	   /// Returns null when the Vcs path rejects the device and throws ArgumentException for
	   /// categories other than Vcs and Onvif; the GrbRtsp check runs first, so it applies whatever
	   /// the category is.
	   /// </summary>
	   public static IConfigurableEncoder CreateEncoderDataObject(IObjectBroker broker, IAssignedDevice device)
	   {
		   // Tag may hold any object; when it is not an IScannedDevice the result is null and the
		   // GrbRtsp branch is skipped.
		   var scannedDevice = device.Tag as IScannedDevice;

		   if (scannedDevice != null && scannedDevice.ScannedData.DeviceType == "GrbRtsp")
		   {
			   // The inner call sets the authentication state on the new object and the outer call
			   // then copies credentials onto the object that call returns.
			   return ValueTransfer.UpdateCredentials(
				   ValueTransfer.UpdateAuthenticationState(
					   CreateVBrickEncoderDataObject(
						   device.NetworkAddress,
						   device.DisplayName,
						   device.DeviceType.Id,
						   device.DeviceType.HasAudio,
						   device.ExtraData.Get<IList<VBrickChannelData>>(DeviceProperty.ChannelData))
					   , device)
				   , device);
		   }

		   if (device.DeviceType.Category == DeviceCategory.Vcs)
		   {
			   // Do not use capabilities if they do not contain encoder capabilities
			   var capabilities = device.ExtraData.Get<GenericCapabilities>(DeviceProperty.Capabilities);
			   // Discarding them also forces variant id 0 in the call below, so the factory falls
			   // back to resolving the variant from type and audio.
			   if (capabilities != null && !capabilities.HasEncoderCapabilities)
			   {
				   capabilities = null;
			   }

			   // The cast fails if the factory returns another type. A null result from an unknown
			   // codec is returned as null.
			   var bvipEncoder = CreateBvipEncoderDataObject(
						   device.NetworkAddress,
						   device.DisplayName,
						   device.DeviceType.Id,
						   device.DeviceType.HasAudio,
						   capabilities == null ? 0 : capabilities.VariantId,
						   device.ExtraData.Get<String>(DeviceProperty.UrlPath),
						   capabilities,
						   device.ExtraData.Get<int>(DeviceProperty.NumVideoInputs)
						   );
			   // A rejected unknown device propagates as null instead of reaching the cast below.
			   if (bvipEncoder == null)
			   {
				   return null;
			   }

			   var vcsEncoder = (VcsEncoderDeviceDataObject) ValueTransfer.UpdateCredentials(
				   ValueTransfer.UpdateAuthenticationState(bvipEncoder, device),
				   device);

			   if (vcsEncoder.CanAuthenticate == AuthenticationState.PasswordPending)
			   {
				   // Add encoder to tunnel device list to inform user in following wizards that encoders need to be authenticated
				   UpdateDeviceNamesForm.RegisterDevice(vcsEncoder);
			   }

			   return vcsEncoder;
		   }

		   if (device.DeviceType.Category == DeviceCategory.Onvif)
		   {
			   // The ONVIF configuration URL carries the scanned address together with the user
			   // name and password entered for the device.
			   var url = new DeviceUrl
			   {
				   NetworkAddress = device.NetworkAddress,
				   UserName = device.UserName,
				   Password = device.Password
			   };
			   var onvifCapabilitiesIf2 = device.ExtraData.Get<OnvifCapabilities>(DeviceProperty.Capabilities);
			   // Produces camera numbers starting at 1, for example 4 video inputs gives 1, 2, 3,
			   // 4; missing capabilities give an empty sequence and so no cameras.
			   var cameras = Enumerable.Range(1, onvifCapabilitiesIf2 == null ? 0 : onvifCapabilitiesIf2.NumberOfVideoInputs);
			   var audioInputs = onvifCapabilitiesIf2 == null ? 0 : onvifCapabilitiesIf2.NumberOfAudioInputs;
			   var alarmInputs = onvifCapabilitiesIf2 == null ? 0 : onvifCapabilitiesIf2.NumberOfAlarmInputs;
			   var manufacturer = onvifCapabilitiesIf2 == null ? String.Empty : onvifCapabilitiesIf2.Manufacturer;
			   var model = onvifCapabilitiesIf2 == null ? String.Empty : onvifCapabilitiesIf2.Model;
			   var firmware = onvifCapabilitiesIf2 == null ? String.Empty : onvifCapabilitiesIf2.Firmware;
			   var numOfRelays = onvifCapabilitiesIf2 == null ? 0 : onvifCapabilitiesIf2.NumberOfRelays;
			   // True only when the owner exists and its Tag is a Vcs streaming gateway; a null
			   // Owner yields false through the null-conditional.
			   var isNativeGateway = device.Owner?.Tag is VcsStreamingGatewayDataObject;
			   // Auxiliary commands are passed only for native gateways and registered profiles
			   // are used only there, as the profileUsage argument shows.
			   var auxilaryCommands = isNativeGateway ? onvifCapabilitiesIf2?.AuxiliaryCommands : null;

			   var onvifEncoder = Ixdalin.Vms.Frontend.Shared.ConfigurationApi.DeviceFactory.OnvifDeviceFactory.CreateEncoder(
				   displayName: device.DisplayName,
				   configUrl: url,
				   cameras: cameras,
				   audioInputs: audioInputs,
				   alarmInputs: alarmInputs,
				   numOfRelays: numOfRelays,
				   manufacturer: manufacturer,
				   model: model,
				   firmware: firmware,
				   auxiliaryCommands: auxilaryCommands,
				   eventDefinitionProvider: new Ixdalin.Vms.Frontend.Shared.ConfigurationApi.DeviceFactory.EventDefinitionProvider(broker),
				   encodeClip: false,
				   streamingProtocol: StreamingProtocol.RtspUdp,
				   multicast: StreamingProtocolDefaults.GetMulticastDefaultForProtocol(StreamingProtocol.RtspUdp),
				   profileUsage: isNativeGateway ? OnvifProfileUsage.UseRegistered : OnvifProfileUsage.Default,
				   isNativeGateway: isNativeGateway);

			   return ValueTransfer.UpdateCredentials(ValueTransfer.UpdateAuthenticationState(onvifEncoder, device), device);
		   }

		   // Reached for any category other than Vcs and Onvif that is not caught by the GrbRtsp
		   // check.
		   throw new ArgumentException("category not supported: " + device.DeviceType.Category);
	   }

	   /// <summary>
	   /// A known type, variant and audio combination is created directly; otherwise the variant is
	   /// looked up, and if that also fails the device is created only when capabilities say codecs
	   /// are available or not needed.
	   /// </summary>
	   public static IConfigurableEncoder CreateBvipEncoderDataObject(
		    string networkAddress,
		    string displayName,
		    int deviceType,
		    bool hasAudio,
		    int variantId,
		    string url,
		    GenericCapabilities capabilities = null,
		    int numVideoInputs = 0)
	   {
		    bool hasId = DeviceFactory.IsKnownType(deviceType, hasAudio, variantId);
		    if (!hasId)
		    {
			    // GetVariantId overwrites variantId through out, so the factory call below uses
			    // the resolved variant, not the one passed in.
			    hasId = DeviceFactory.GetVariantId(deviceType, hasAudio, out variantId);
		    }

		    if (!hasId)
		    {
				// Must not add devices with unknown codec
				if (capabilities == null)
				{
					Logger.InfoFormat("Cannot create unknown device with no capabilities: {0}", networkAddress);
					return null;
				}

			    // Rejects only when codecs are both needed and unavailable; either flag on its own
			    // lets creation proceed.
			    if (!capabilities.DoNotNeedCodecs && !capabilities.CodecsAvailable)
			    {
					Logger.InfoFormat("Cannot create unknown device with unknown codec capabilities: {0}", networkAddress);
					return null; 
			    }
		    }

		    // The as cast yields null if the factory returns an object that is not an
		    // IConfigurableEncoder.
		    var vcsEncoder = DeviceFactory.CreateBvipEncoder(networkAddress, GetDisplayName(displayName, networkAddress), deviceType, hasAudio,
			    variantId, url, capabilities, numVideoInputs) as IConfigurableEncoder;
		    return vcsEncoder;
	   }

		/// <summary>
		/// Builds the encoder with variant 0, an empty URL, no capabilities and one video input per
		/// channel entry, then copies the name and URL of each channel onto the camera in the same
		/// position.
		/// </summary>
		private static IConfigurableEncoder CreateVBrickEncoderDataObject(string networkAddress, string displayName, int deviceType,
		    bool hasAudio, IList<VBrickChannelData> channelData)
	    {
		    // For a VBrick device the channelData contains the entire camera configuration:
		    var device = CreateBvipEncoderDataObject(networkAddress, displayName, deviceType, hasAudio, 0, "", null, channelData.Count);

		    // Cameras are matched to channel entries by position: with two entries the first
		    // camera gets channelData[0] and the second gets channelData[1].
		    var index = 0;
		    foreach (var cam in device.Cameras)
		    {
				((AnyCameraDataObject)cam).DisplayName = channelData[index].Name;
				((AnyCameraDataObject)cam).CameraUrl = channelData[index].Url;
				index++;
		    }

		    return device;
	    }
	   
		/// <summary>
		/// The variant id comes from the scanned capabilities, or 0 when none are stored; a null
		/// factory result is returned before any credential transfer.
		/// </summary>
		public static DecoderDeviceDataObject CreateDecoderDataObject(IAssignedDevice device)
	   {
		   var productData = device.ExtraData.Get<GenericCapabilities>(DeviceProperty.Capabilities);
		   var displayName = GetDisplayName(device.DisplayName, device.NetworkAddress);
		   var descriptor = new DeviceDescriptor(device.DeviceType.Id, device.DeviceType.HasAudio, productData?.VariantId ?? 0);
		   var decoder = DeviceFactory.CreateDecoder(device.NetworkAddress, displayName, descriptor, productData);

		   if (decoder == null)
		   {
			   return null;
		   }

		   // Both calls change the decoder in place here, so their return values are not needed.
		   ValueTransfer.UpdateAuthenticationState(decoder, device);
		   ValueTransfer.UpdateCredentials(decoder, device);

		   return decoder;
	   }

	   /// <summary>
	   /// An empty or null name falls back to the network address, and the chosen text is then
	   /// passed through the device tree's forbidden-character filter.
	   /// </summary>
	   public static string GetDisplayName(string displayName, string networkAddress)
	   {
		   return DeviceTreeValidationProvider.RemoveForbiddenCharacters(String.IsNullOrEmpty(displayName) ? networkAddress : displayName);
	   }
   }
}
