using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Client.OpClient.Audio.AudioMgr;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.Playback.Nvr.ArchiveAccess.Playback;
using Ixdalin.Vms.Dvs.Api;

namespace Ixdalin.Vms.Client.OpClient.Dibos.CameoContent.Audio
{
    /// <summary>
    /// IOP Dibos
    /// Audio Control for regular playbac using BVC ViCon technology.
    /// </summary>
    /// <remarks>
    /// Playback audio is provided using a DIBOS or VMA archive. After the codec has 
    /// been selected it has to be initialized by the playback synchronizer.
    /// 
    /// Therefore the AudioControl does nothing. All work is done by the synchronizer.
    /// See also: Ixdalin.Vms.Client.OpClient.Playback.Nvr.ArchiveAccess.Playback.PlaybackSynchronizer
    /// </remarks>
    public class DibosPlaybackAudioControl : DibosPlaybackAudioControlBase
    {
        /// <summary>
        /// Constructor for using the IOP Dibos control components with a regular playback cameo content.
        /// </summary>
        /// 
        /// <param name="content"></param>
        public DibosPlaybackAudioControl(IPlaybackVideoCameoContent content)
            : base(content)
        {
        }

        /// <summary>
        /// Audio for regular playback is handed to the shared playback synchronizer.
        /// </summary>
        protected override void EnableAudio(ArchiveInfo info)
        {
            Synchronizer.AddAudioPlaybackContent(this, info);
        }

        protected override void DisableAudio(ArchiveInfo info)
        {
            Synchronizer.RemoveAudioPlaybackContent(this, info);
        }

        /// <summary>
        /// Resolved from the service provider on every access, so it always uses the current
        /// synchronizer.
        /// </summary>
        private static PlaybackSynchronizer Synchronizer
        {
            get { return ServiceProvider.GetObject<IPlaybackAccessService>().Synchronizer; }
        }
    }
}
