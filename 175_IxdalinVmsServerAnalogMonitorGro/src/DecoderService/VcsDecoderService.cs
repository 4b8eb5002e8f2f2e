using System;
using System.Linq;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer;
using Ixdalin.Vms.Shared.VcsServices;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup.DecoderService
{
    /// <summary>
    /// The decoder service of the video SDK (VCS) decoders: their channels are driven over RCP+ by a
    /// <see cref="VcsDecoderProxy"/>, and they show the cameras a decoder can reach by address.
    /// </summary>
    internal class VcsDecoderService : IDecoderService
    {
        private readonly ICallSequencerManager callSequencerManager;
        private readonly IVcsDeviceFactory vcsDeviceFactory;

        public VcsDecoderService(ICallSequencerManager callSequencerManager, IVcsDeviceFactory vcsDeviceFactory)
        {
            this.callSequencerManager = callSequencerManager;
            this.vcsDeviceFactory = vcsDeviceFactory;
        }

        public void Init()
        {
        }

        public bool WorksWith(IDecoderChannel decoderChannel) =>
            decoderChannel is VideoSDKDecoderChannelDataObject && decoderChannel.Decoder is VideoSDKDecoderDataObject;

        public bool WorksWith(AmgCameraData camera) => !string.IsNullOrEmpty(GetVideoSourceConnectionString(camera));

        public IDecoderProxy Create(IDecoderChannel decoderChannel)
        {
            var decoder = (VideoSDKDecoderDataObject)decoderChannel.Decoder;
            IVcsRcpDevice device = vcsDeviceFactory.GetDecoderDevice(decoder.Id, decoder.ConnectionString);
            return new VcsDecoderProxy(callSequencerManager, device, decoder, (VideoSDKDecoderChannelDataObject)decoderChannel);
        }

        public int[] GetSupportedLayouts(IDecoderChannel decoderChannel) =>
            Channel(decoderChannel).SupportedLayouts.Select(layout => layout.LayoutCode).ToArray();

        public int GetInitialLayout(IDecoderChannel decoderChannel) =>
            Channel(decoderChannel).InitialLayout?.LayoutCode ?? DecoderLayoutCodes.SingleView;

        public bool SupportsAudioVolumeSetting(IDecoderChannel decoderChannel) => (decoderChannel.Decoder as IVcsDevice)?.HasAudio ?? false;

        public bool IsDisplayOsdOnBottomConfigured(IDecoderChannel decoderChannel) => Channel(decoderChannel).DisplayOsdOnBottom;

        public bool DisplayOsdCameraNameInLiveMode(IDecoderChannel decoderChannel) => Channel(decoderChannel).DisplayOsdCameraNameInLiveMode;

        public bool DisplayOsdCameraNrInLiveMode(IDecoderChannel decoderChannel) => Channel(decoderChannel).DisplayOsdCameraNrInLiveMode;

        /// <summary>The logical numbers of the channel's panes in pane order.</summary>
        public int[] LogicalMonitorNumbers(IDecoderChannel decoderChannel) =>
            Channel(decoderChannel).Panes.OrderBy(pane => pane.Index).Select(pane => pane.LogicalNumber).ToArray();

        public Guid[] StartupCamIds(IDecoderChannel decoderChannel) =>
            Channel(decoderChannel).Panes.OrderBy(pane => pane.Index).Select(pane => pane.StartupCameraId).ToArray();

        /// <summary>protocol://user:password@address of the camera's encoder, or empty when it has no address.</summary>
        public string GetVideoSourceConnectionString(AmgCameraData camera) =>
            ConnectionString(camera?.Protocol, camera?.UserRoleName, camera?.Password, camera?.NetworkAddress);

        public string GetAudioSourceConnectionString(AmgCameraData camera) =>
            ConnectionString(camera?.AudioProtocol, camera?.UserRoleName, camera?.AudioPassword, camera?.AudioNetworkAddress);

        private static string ConnectionString(string protocol, string user, string password, string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return string.Empty;
            }
            return $"{(string.IsNullOrEmpty(protocol) ? "rcpp" : protocol)}://{user}:{password}@{address}";
        }

        private static DecoderChannelDataObject Channel(IDecoderChannel decoderChannel) => (DecoderChannelDataObject)decoderChannel;
    }
}
