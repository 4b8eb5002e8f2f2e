/*
 * Builds a DecoderCapabilities snapshot from a VCS decoder's channels and the counts of its
 * inputs, relays, audio devices and serial ports.
 */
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

			// Yields one array per channel, in ascending monitor-number order, each holding that
			// channel's layout codes sorted ascending. Cast throws if any channel is not a
			// VideoSDKDecoderChannelDataObject.
			var supportedLayouts = vcsDecoder.DecoderChannels
				.Cast<VideoSDKDecoderChannelDataObject>()
				.OrderBy(a => a.MonitorNumber)
				.Select(a => a.SupportedLayouts.Select(s => s.LayoutCode).OrderBy(s => s).ToArray()).ToArray();

			// Audio support is derived solely from having at least one audio device.
			return new DecoderCapabilities(
				vcsDecoder.DeviceType,
				vcsDecoder.FriendlyName,
				vcsDecoder.DecoderChannels.Count,
				vcsDecoder.Inputs.Count,
				vcsDecoder.Relays.Count,
				vcsDecoder.AudioDevices.Count,
				vcsDecoder.SerialPorts.Count,
				vcsDecoder.AudioDevices.Count > 0,
				supportedLayouts,
				vcsDecoder.SupportsVolumeSetting
				);
		}
	}
}
