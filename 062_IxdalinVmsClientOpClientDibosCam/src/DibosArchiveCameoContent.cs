/*
 * Plays a DIBOS camera's archive in a cameo. SetUp subscribes to the stream's
 * ArchiveItemAvailable. Each item is moved to the UI thread, shown in the image decoder control
 * and reported as available, and the first one joins the playback mode's synchronization. A null
 * item leaves synchronization and reports that no video is available. TearDownCore unsubscribes,
 * leaves synchronization and disposes the control. The synchronized flag keeps each join paired
 * with exactly one leave.
 */
using System;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.VideoApi.Streaming;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.ImageService;
using Ixdalin.Vms.Client.OpClient.TransactionDataService;
using Ixdalin.Vms.Client.OpClient.VideoComp;
using Ixdalin.Vms.Core.DibosManager;

namespace Ixdalin.Vms.Client.OpClient.Dibos.CameoContent
{
    /// <summary>
    /// Playback content of a DIBOS camera: its image decoder opens the camera's archive once the stream has it, and
    /// the playback mode then plays it with the other playback panes.
    /// </summary>
    public class DibosArchiveCameoContent : DibosCameoContent, IDibosArchiveHiddenCameoContent, ITransactionData
    {
        private readonly IPlaybackMode playbackMode;
        private AreaVisibility additionalDataAreaVisibility;
        /// <summary>
        /// True between InitSyncronization and the matching DeinitSyncronization.
        /// </summary>
        private bool synchronized;

        public DibosArchiveCameoContent(IPlaybackMode playbackMode, ICameoContentImageProviderFactory cameoContentImageProviderFactory, ICameoDisplayable cameoDisplayable)
            : base(cameoContentImageProviderFactory, cameoDisplayable)
        {
            this.playbackMode = playbackMode;
        }

        public event EventHandler<EventArgs> InitializationEnded;

        public event EventHandler<AdditionalDataAreaVisibilityChangedEventArgs> AdditionalDataAreaVisibilityChanged;

        /// <summary>
        /// Forwards to the content's own SizeChanged, so subscribers receive the content's size
        /// changes.
        /// </summary>
        public event EventHandler<SizeChangedEventArgs> PlaybackAreaSizeChanged
        {
            add { SizeChanged += value; }
            remove { SizeChanged -= value; }
        }

        public event EventHandler<TimeChangedEventArgs> PlaybackTimeChanged;

        /// <summary>
        /// The cast throws InvalidCastException if the base holds a different stream type.
        /// </summary>
        public new DibosArchiveCameoContentStream DibosStream => (DibosArchiveCameoContentStream)base.DibosStream;

        public override string DisplayName => DibosStream != null ? DibosStream.DisplayName : string.Empty;

        public ICamera Camera => DibosStream?.Camera;

        IVideoCameoContentStream IVideoCameoContent.Stream
        {
            get => DibosStream;
            // The setter accepts only a DibosArchiveCameoContentStream; any other stream fails the
            // cast.
            set => SetStream((DibosArchiveCameoContentStream)value);
        }

        public ImageDecoderWrapper ImageDecoder => ImgCtrl?.Decoder;

        public PlaybackSourceType PlaybackSourceType { get; private set; } = PlaybackSourceType.DefaultSource;

        public bool IsHidden { get; set; }

        /// <summary>The media player the playback mode gives the content (none while it has not joined it).</summary>
        public IMediaPlayer Player
        {
            get
            {
                IMediaPlayer mediaPlayer = null;
                // The playback mode fills the ref argument, which stays null while this content
                // has not joined.
                playbackMode.GetMediaPlayer(this, ref mediaPlayer);
                return mediaPlayer;
            }
        }

        public AreaVisibility AdditionalDataAreaVisibility
        {
            get => additionalDataAreaVisibility;
            set
            {
                // Setting the same value raises no event.
                if (value == additionalDataAreaVisibility)
                {
                    return;
                }
                var previous = additionalDataAreaVisibility;
                additionalDataAreaVisibility = value;
                AdditionalDataAreaVisibilityChanged?.Invoke(this, new AdditionalDataAreaVisibilityChangedEventArgs(previous, value));
            }
        }

        protected override Control ReplaceViewCore(ICameoContent oldContent)
        {
            // Each replacement builds a new decoder control and stores it in ImgCtrl, which the
            // handlers below read.
            return ImgCtrl = new ImageDecoderControl();
        }

        protected override string CalculateCameraDisplayName(AbstractDibosCameoContentStream abstractDibosCameoContentStream)
        {
            return abstractDibosCameoContentStream != null ? abstractDibosCameoContentStream.DisplayName : string.Empty;
        }

        public override void SetUp(Control control)
        {
            base.SetUp(control);
            // Subscribed after the base setup, and DibosStream is dereferenced here without a null
            // check.
            DibosStream.ArchiveItemAvailable += StreamArchiveItemAvailable;
        }

        private void StreamArchiveItemAvailable(ArchiveItem archiveItem, DibosArchiveCameoContentStream stream, PlaybackSourceType playbackSourceType)
        {
            // A local copy, so the control checked here is the one used below even if teardown
            // clears ImgCtrl.
            ImageDecoderControl ctrl = ImgCtrl;
            if (ctrl == null)
            {
                return;
            }
            if (ctrl.InvokeRequired)
            {
                // Control.Invoke runs this same handler synchronously on the UI thread with the
                // same arguments, then the worker-thread call returns.
                ctrl.Parent.Invoke(new DibosArchiveCameoContentStream.ArchiveItemAvailableHandler(StreamArchiveItemAvailable), archiveItem, stream, playbackSourceType);
                return;
            }
            // A null item means the stream has no archive to show.
            if (archiveItem == null)
            {
                LeaveSynchronization();
                ctrl.ShowArchive(null, null);
                OnContentNotAvailable(this, ContentNotAvailableReason.NoVideoAvailable);
                return;
            }
            PlaybackSourceType = playbackSourceType;
            ctrl.ShowArchive(archiveItem.IArchive, archiveItem.IArchiveInfo);
            OnContentAvailable(this);
            // Only the first item joins synchronization. Later items just show the new archive in
            // the control.
            if (!synchronized)
            {
                playbackMode.InitSyncronization(this);
                synchronized = true;
            }
            // Raised for every non-null item, not only the first.
            InitializationEnded?.Invoke(this, EventArgs.Empty);
        }

        private void LeaveSynchronization()
        {
            if (synchronized)
            {
                synchronized = false;
                playbackMode.DeinitSyncronization(this);
            }
        }

        protected override void TearDownCore(ICameoContent newContent)
        {
            // The stream may be null here, so the unsubscribe is guarded.
            if (DibosStream != null)
            {
                DibosStream.ArchiveItemAvailable -= StreamArchiveItemAvailable;
            }
            // Synchronization is left before the control is disposed and cleared.
            LeaveSynchronization();
            ImgCtrl?.Dispose();
            ImgCtrl = null;
        }
    }
}
