/*
 * Bridges a playback video cameo content to the audio pipeline. Enabling only subscribes to the
 * content's ContentAvailable event; when content arrives, the handler looks up the archive info
 * through the playback access service and hands it to the subclass's EnableAudio. Disabling
 * reverses this with the stored archive info and resets the decoder wrapper's archive. The decoder
 * wrapper created at construction is exposed through AudioDecoder and Volume until Dispose or
 * ReleaseControl drops it, and ReleaseControl does so on the synchronization context captured in
 * the constructor.
 */
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Client.OpClient.Audio.AudioMgr;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.Playback.Nvr.ArchiveAccess.Playback;
using Ixdalin.Vms.Client.OpClient.VideoComp;
using Ixdalin.Vms.Dvs.Api;
using log4net;

namespace Ixdalin.Vms.Client.OpClient.Dibos.CameoContent.Audio
{
    public abstract class DibosPlaybackAudioControlBase : AudioControlBase, IAudioDecoderProvider
    {
        private readonly IPlaybackVideoCameoContent content;
        private ArchiveInfo archiveInfo;

        /// <summary>
        /// Captured at construction so that ReleaseControl can dispose the decoder on the creating
        /// thread. When no context exists, a plain SynchronizationContext is used, and its Post
        /// runs the callback on a thread-pool thread.
        /// </summary>
        private readonly System.Threading.SynchronizationContext synchronizationContext;
        
        private static readonly ILog Logger = log4net.LogManager.GetLogger(typeof(DibosPlaybackAudioControlBase));

        protected IPlaybackVideoCameoContent CameoContent
        {
            get { return content; }
        }

        protected abstract void EnableAudio(ArchiveInfo info);
        protected abstract void DisableAudio(ArchiveInfo info);
        

        /// <summary>
        /// Set by EnableAudioAsynchronously and cleared by DisableAudioAsynchronously, so a
        /// ContentAvailable event that arrives after disable does nothing.
        /// </summary>
        private bool doEnable;

        // VMA audio.
        private AudioDecoderControl audioDecoder = new AudioDecoderControl();
        /// <summary>
        /// Obtained from audioDecoder once and returned by AudioDecoder. Dispose and ReleaseControl
        /// set it to null, after which the null-conditional volume and archive calls on it are
        /// skipped.
        /// </summary>
        private AudioDecoderWrapper audioDecoderWrapper;

        public DibosPlaybackAudioControlBase(IPlaybackVideoCameoContent content)
        {
            // get audio wrapper from audio control
            audioDecoderWrapper = audioDecoder.GetAudioDecoderWrapper();

            this.content = content;

            synchronizationContext = System.Threading.SynchronizationContext.Current;

            if (synchronizationContext == null)
            {
                synchronizationContext = new System.Threading.SynchronizationContext();
                Logger.Error("Audio Control is not created on GUI Thread. This must not be. Provide logfiles and usage scenario to development.");
            }
        }

        /// <summary>
        /// Enabling finishes later, in content_ContentAvailable, so OnEnabled is raised only once
        /// the content reports that it is available.
        /// </summary>
        public override void EnableAudioAsynchronously()
        {
            doEnable = true;
            content.ContentAvailable += new Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.ContentAvailableHandler(content_ContentAvailable);
        }

        private void content_ContentAvailable(CameoSystem.CameoContent.ICameoContent sender)
        {
            if (doEnable == false)
                return;

            if (this.audioDecoder == null)
            {
                base.OnError(Resources.Res.IDS_AUDIO_NOT_AVAILABLE);
                return;
            }
            // The stored archive info is what DisableAudioAsynchronously later passes to
            // DisableAudio. When no archive info service matches the content, EnableAudio is
            // skipped but OnEnabled is still raised.
            archiveInfo = GetArchiveInfo();
            if (archiveInfo != null)
                EnableAudio(archiveInfo);

            base.OnEnabled();
        }

        private ArchiveInfo GetArchiveInfo()
        {
            IPlaybackAccessService playbackAccessService = ServiceProvider.GetObject<IPlaybackAccessService>();
            PlaybackArchiveInfoService playbackArchiveInfoService = playbackAccessService.PlaybackArchiveInfoService(content);

            if (playbackArchiveInfoService == null)
                return null;

            return playbackArchiveInfoService.ArchiveInfo(content);
        }

        public override void DisableAudioAsynchronously()
        {
            doEnable = false;
            content.ContentAvailable -= new Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.ContentAvailableHandler(content_ContentAvailable);
            
            if (audioDecoder != null)
            {
                // previously done in Dispose(bool), it seems to be a race condition that leads to an overritten contextHwnd and a PrivilegeNotHeldException
                audioDecoderWrapper?.InitArchive(null, null);
            }

            if (archiveInfo != null)
                DisableAudio(archiveInfo);

            base.OnDisabled();
        }

        /// <summary>
        /// Values outside 0.0 to 1.0 are ignored without error: 1.5 leaves the volume unchanged,
        /// while 0.25 is forwarded to the wrapper.
        /// </summary>
        public override double Volume
        {
            set
            {
                if (value < 0.0 || value > 1.0)
                {
                    return;
                }
                if (this.audioDecoder != null)
                {
                    audioDecoderWrapper?.SetVolume(value);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (!IsDisposed)
                {
                    if (disposing && audioDecoder != null)
                    {
                        audioDecoderWrapper?.InitArchive(null, null);
                        audioDecoderWrapper = null;
                        audioDecoder.Dispose();
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        /// <summary>
        /// Disposal is posted rather than run directly, so it happens on the captured context's
        /// thread. Afterwards AudioDecoder returns null, and a later ContentAvailable event reports
        /// IDS_AUDIO_NOT_AVAILABLE.
        /// </summary>
        public void ReleaseControl()
        {
            synchronizationContext.Post(delegate
            {
                if (audioDecoder != null)
                {
                    audioDecoderWrapper = null;
                    audioDecoder.Dispose();
                    audioDecoder = null;
                }
            }, null);
        }
        public object AudioDecoder
        {
            get { return audioDecoderWrapper; }
        }
    }
}
