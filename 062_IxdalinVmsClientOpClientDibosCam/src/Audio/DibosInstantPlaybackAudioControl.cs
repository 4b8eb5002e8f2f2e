using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Client.OpClient.Audio.AudioMgr;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.Playback.Nvr.ArchiveAccess.Playback;
using Ixdalin.Vms.Dvs.Api;

namespace Ixdalin.Vms.Client.OpClient.Dibos.CameoContent.Audio
{
    /// <summary>
    /// IOP Dibos
    /// Audio Control for instant playbac using BVC ViCon technology.
    /// </summary>
    /// <remarks>
    /// Playback audio is provided using a DIBOS or VMA archive. After the codec has 
    /// been selected it has to be initialized by the instant playback cameo content.
    /// 
    /// Therefore the AudioControl does nothing. All work is done by the InstantPlaybackService.
    /// See also: Ixdalin.Vms.Client.OpClient.Playback.Nvr.ArchiveAccess.Playback.InstantPlaybackService
    /// </remarks>
    public class DibosInstantPlaybackAudioControl : DibosPlaybackAudioControlBase
    {
        /// <summary>
        /// Constructor for using the IOP Dibos control components with a Instant Playback cameo content.
        /// </summary>
        /// 
        /// <param name="content">Cameo Content (videoComponent)</param>
        public DibosInstantPlaybackAudioControl(IPlaybackVideoCameoContent content)
            : base(content)
        {
        }

        /// <summary>
        /// Audio for instant playback is started and stopped by the instant playback service, not
        /// by this control.
        /// </summary>
        protected override void EnableAudio(ArchiveInfo info)
        {
            InstantPlaybackService.StartInstantAudio(CameoContent, this, info);
        }

        protected override void DisableAudio(ArchiveInfo info)
        {
            InstantPlaybackService.StopInstantAudio(CameoContent, this, info);
        }

        /// <summary>
        /// Resolved from the service provider on every access, not cached.
        /// </summary>
        private static InstantPlaybackService InstantPlaybackService
        {
            get { return ServiceProvider.GetObject<IPlaybackAccessService>().InstantPlaybackService; }
        }
    }
}
