using System.Linq;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.VideoSDK;
using ArgumentGuard = Ixdalin.Infrastructure.ArgumentGuard.ArgumentGuard;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Extensions
{
	public static class VcsDecoderDeviceExtensions
	{
		public static DecoderCapabilities CreateCapabilities(this VcsDecoderDeviceDataObject vcsDecoder)
		{
			ArgumentGuard.VerifyNullObject(vcsDecoder, "vcsDecoder");

			// One sorted array of layout codes per channel, with channels ordered by monitor
			// number, so index 0 is the lowest monitor.
			var supportedLayouts = vcsDecoder.DecoderChannels
				.Cast<VideoSDKDecoderChannelDataObject>()
				.OrderBy(a => a.MonitorNumber)
				.Select(a => ((DecoderChannelDataObject) a).SupportedLayouts.Select(s => s.LayoutCode).OrderBy(s => s).ToArray()).ToArray();

			// Audio support is derived from the audio device count, so a decoder with zero audio
			// devices always reports no audio.
			return new DecoderCapabilities(
				((DecoderDeviceDataObject) vcsDecoder).DeviceType,
				((DecoderDeviceDataObject) vcsDecoder).FriendlyName,
				((DecoderDeviceDataObject) vcsDecoder).DecoderChannels.Count,
				((DecoderDeviceDataObject) vcsDecoder).Inputs.Count,
				((DecoderDeviceDataObject) vcsDecoder).Relays.Count,
				((DecoderDeviceDataObject) vcsDecoder).AudioDevices.Count,
				((DecoderDeviceDataObject) vcsDecoder).SerialPorts.Count,
				((DecoderDeviceDataObject) vcsDecoder).AudioDevices.Count > 0,
				supportedLayouts,
				vcsDecoder.SupportsVolumeSetting
				);
		}
	}
}
