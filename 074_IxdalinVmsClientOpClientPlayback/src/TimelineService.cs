/*
 * Keeps the list of playback archives shown on a timeline, plus the selected time range and
 * selected archive, and passes archive, audio and gap settings to a native timeline bridge. The
 * bridge is wrapped by a media player. When that player reports a new time, SelectedTime follows
 * it without moving the player, while setting SelectedTime from outside does move the player.
 * CreateArchive registers an image playback control with a per-service camera id before adding the
 * archive, and RemoveArchive and RemoveAllArchives undo that and unhook the property handler.
 * Refresh raises RefreshRequested at once and five more times over eight seconds, and the bridge
 * calls back into a permission check that can show an access-denied message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Ixdalin.Frontend.Framework.Common;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.Audio.AudioMgr;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video;
using Ixdalin.Vms.Client.OpClient.Dibos.IArchiveContainer;
using Ixdalin.Vms.Client.OpClient.Playback.TimelineService.Nvr.Resources;
using Ixdalin.Vms.Client.OpClient.VideoComp.Interface;
using Ixdalin.Vms.Client.OpClient.VideoComp.PlaybackServiceBridge;
using IMediaPlayer = Ixdalin.Cctv.VideoApi.Streaming.IMediaPlayer;
using TimeChangedEventArgs = Ixdalin.Cctv.VideoApi.Streaming.TimeChangedEventArgs;
using INativeTimelineService = Ixdalin.Vms.Client.OpClient.VideoComp.Interface.ITimelineService;

namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService.Nvr
{
    internal sealed class TimelineService : BindableBase, ITimelineService
    {

        #region Constructors

        /// <summary>
        /// Builds its own PlaybackServiceBridge, while the other constructor accepts any bridge
        /// implementation.
        /// </summary>
        public TimelineService(ITimelineAccess timelineAccess, IMessageService messageService, IInvokationService invokationService)
            : this(new PlaybackServiceBridge(), timelineAccess, messageService, invokationService)
        {
        }

        /// <summary> For unit testing only! </summary>
        public TimelineService(INativeTimelineService bridge, ITimelineAccess timelineAccess, IMessageService messageService, IInvokationService invokationService)
        {
            this.timelineAccess = timelineAccess ?? throw new ArgumentNullException(nameof(timelineAccess));
            this.messageService = messageService ?? throw new ArgumentNullException(nameof(messageService));
            this.nativeTimelineServiceBridge = bridge ?? throw new ArgumentNullException(nameof(bridge));

            // The player starts at the current UTC time, as the selectedTime field does, though
            // each reads DateTime.UtcNow separately.
            var timelineMediaPlayer = new TimelineMediaPlayer(this.nativeTimelineServiceBridge, invokationService)
            {
                CurrentPositionUtc = DateTime.UtcNow,
            };

            timelineMediaPlayer.PlaybackTimeChanged += (sender, args) =>
            {
                // A time that differs from the selection start replaces the selection with a
                // zero-span range at that time, and passing false keeps that time from being
                // written back into the player it came from.
                if (args.CurrentTimeUtc != this.SelectedTime.StartTimeUtc)
                {
                    this.SetSelectedTimeInternal(new TimelineRange(args.CurrentTimeUtc), updatePlayerPosition: false);
                }
            };

            // Every later Pause and position change in this class goes through this decorator, not
            // the inner player.
            this.Player = new MediaPlayerSynchronizerDecorator(timelineMediaPlayer);

            // The bridge calls this with a time and uses the returned flag to learn whether
            // timeline access allows it.
            this.nativeTimelineServiceBridge.RegisterPermissionVerificationHandler(this.CheckIsTimelineAllowedAndShowMessage);

            // The wrapper is built over the private collection, so the Add, Remove and Clear calls
            // below are what consumers of Archives see.
            this.Archives = ObservableReadOnlyListWrapper<ITimelineArchive>.CreateFor(this.archives);
        }

        #endregion

        #region ITimelineService methods / properties

        /// <inheritdoc />
        public event EventHandler RefreshRequested;

        /// <inheritdoc />
        public ITimelineMediaPlayer Player { get; }

        /// <inheritdoc />
        public TimelineRange SelectedTime
        {
            get => this.selectedTime;
            set => this.SetSelectedTimeInternal(value, updatePlayerPosition: true);
        }

        /// <summary>
        /// A range with a nonzero span pauses the player before seeking to its start, while a zero
        /// span seeks and leaves playback running. An ArgumentException from the seek is swallowed,
        /// and the new selection is still stored.
        /// </summary>
        private void SetSelectedTimeInternal(TimelineRange newSelectedTime, bool updatePlayerPosition)
        {
            if (updatePlayerPosition)
            {
                if (newSelectedTime.Span > TimeSpan.Zero)
                {
                    this.Player.Pause();
                }

                try
                {
                    this.Player.CurrentPositionUtc = newSelectedTime.StartTimeUtc;
                }
                catch (ArgumentException)
                {
                    // Catch freshly opened cameos 
                }
            }

            this.SetProperty(ref this.selectedTime, newSelectedTime, nameof(this.SelectedTime));
        }

        /// <inheritdoc />
        public IObservableReadOnlyList<ITimelineArchive> Archives { get; }

        /// <inheritdoc />
        public ITimelineArchive SelectedArchive
        {
            get => this.selectedArchive;
            set
            {
                // A value that is not one of the current archives, null included, clears the
                // selection instead.
                var newValue = this.archives.Contains(value) ? value : null;
                this.SetProperty(ref this.selectedArchive, newValue);
            }
        }

        /// <inheritdoc />
        public void Refresh()
        {
            this.TriggerRefreshRequest();

            // Trigger another few refresh requests after a small delay. This should allow finalization of delayed moving actions that will take some time until they actually are executed.

            Task.Run(async () =>
                     {
                         // The delays add up to events at 1, 2, 4, 6 and 8 seconds after the call.
                         // The task is not awaited, so Refresh returns at once and these later
                         // events are raised from a thread-pool thread.
                         var refreshDelays = new[] { 1000, 1000, 2000, 2000, 2000 };

                         foreach (var refresDelay in refreshDelays)
                         {
                             await Task.Delay(refresDelay);
                             this.TriggerRefreshRequest();
                         }
                     });
        }

        /// <inheritdoc />
        public ITimelineArchive FindArchive(IDibosArchiveCompatibleCameoContent cameoContent)
        {
            // Returning early means a null content is never matched against an archive.
            if (cameoContent is null)
            {
                return null;
            }

            // Matches on the cameo content instance the archive was created with.
            return this.archives.FirstOrDefault(a => a.CameoContent == cameoContent);
        }

        /// <inheritdoc />
        public ITimelineArchive CreateArchive(IDibosArchiveCompatibleCameoContent cameoContent)
        {
            // Be on the safe side in case the archive already exists:
            if (this.FindArchive(cameoContent) is not null)
            {
                // A duplicate yields null rather than the existing archive, so callers must handle
                // null.
                return null;
            }

            // Ids start at 1 and grow with each created archive, and removed archives do not give
            // their ids back.
            var nativeCameraId = this.nextNativeCameraId++;

            // The image control is registered with the bridge before the archive object that uses
            // the same id exists.
            this.nativeTimelineServiceBridge.AddImagePlaybackControl(cameoContent.ImageDecoder, nativeCameraId);
            var archiveImp = new TimelineArchive(cameoContent, nativeCameraId, this.nativeTimelineServiceBridge, this.archiveEntryFactory);

            // Lets marker count changes on this archive raise RefreshRequested, and RemoveArchive
            // and RemoveAllArchives detach it again.
            archiveImp.PropertyChanged += this.OnArchivePropertyChanged;
            this.archives.Add(archiveImp);

            return archiveImp;
        }

        /// <inheritdoc />
        public void RemoveArchive(ITimelineArchive archive)
        {
            Logger.DebugFormat("[{0}] method called", archive?.DisplayName);

            // First throws InvalidOperationException when the archive is not in the list, null
            // included.
            var archiveImp = this.archives.First(a => a == archive);

            Logger.DebugFormat("[{0}] - found archiveImp:'{1}'", archive?.DisplayName, archiveImp?.DisplayName);

            // All bridge controls are cleared only for a SmartCameoContent whose Control reports
            // IsDisposed as true. Otherwise only this archive's image control is removed, and a
            // null Control counts as not disposed.
            if (archiveImp.CameoContent is not SmartCameoContent smartCameoContent || smartCameoContent.Control?.IsDisposed != true)
            {
                Logger.DebugFormat("[{0}] - calling RemoveImagePlaybackControl", archive?.DisplayName);
                this.nativeTimelineServiceBridge.RemoveImagePlaybackControl(archiveImp.ImagePlaybackControl);
            }
            else
            {
                Logger.DebugFormat("[{0}] - calling RemoveAllPlaybackControls", archive?.DisplayName);
                this.nativeTimelineServiceBridge.RemoveAllPlaybackControls();
            }

            archiveImp.PropertyChanged -= this.OnArchivePropertyChanged;

            Logger.DebugFormat("[{0}] - calling Remove", archive?.DisplayName);
            this.archives.Remove(archiveImp);

            // With no archives left the player is paused.
            if (this.archives.Count == 0)
            {
                // no video, no audio. sync is off!
                this.Player.Pause();
            }

            // Clears the selection so SelectedArchive never points at a removed archive.
            if (archiveImp == this.SelectedArchive)
            {
                this.SelectedArchive = null;
            }

            Logger.DebugFormat("[{0}] finished", archive?.DisplayName);
        }

        /// <inheritdoc />
        public void RemoveAllArchives()
        {
            // Cleanup eventhandler binding
            foreach (var archiveImp in this.archives)
            {
                archiveImp.PropertyChanged -= this.OnArchivePropertyChanged;
            }

            this.archives.Clear();
            // Bridge controls are cleared in one call here rather than per archive as in
            // RemoveArchive.
            this.nativeTimelineServiceBridge.RemoveAllPlaybackControls();
            this.SelectedArchive = null;
        }
        #endregion

        #region internal methods

        /// <summary>
        /// The InstanceId built from camera and server ids must match an existing video archive,
        /// otherwise only an error is logged. The decoder is cast with as, so one that is not an
        /// IAudioPlaybackControl reaches the bridge as null.
        /// </summary>
        internal void AddAudio(IArchiveContainer archiveContainer, IAudioDecoderProvider audioDecoderProvider)
        {
            var archiveCameraId = new InstanceId(archiveContainer.CameraId, archiveContainer.ServerId);
            var archiveImp = this.archives.FirstOrDefault(a => a.CameraId == archiveCameraId);
            if (archiveImp != null)
            {
                this.nativeTimelineServiceBridge.AddAudioPlaybackControl(archiveContainer.IArchive, archiveContainer.IArchiveInfo, audioDecoderProvider.AudioDecoder as IAudioPlaybackControl);
            }
            else
            {
                Logger.ErrorFormat("Unable to add audio to timeline, since no corresponding video archive was found. CameraId={0}", archiveCameraId);
            }
        }

        internal void RemoveAudio(IArchiveContainer archiveContainer, IAudioDecoderProvider audioDecoderProvider)
        {
            // The bridge releases the control before the provider releases it.
            this.nativeTimelineServiceBridge.RemoveAudioPlaybackControl(audioDecoderProvider.AudioDecoder as IAudioPlaybackControl);
            audioDecoderProvider.ReleaseControl();
        }

        internal void SetPlayRecordingGaps(bool playGaps)
        {
            this.nativeTimelineServiceBridge.PlayRecordingGaps(playGaps);
        }
        #endregion

        /// <summary>
        /// Archives are removed first, so handlers are detached and bridge controls cleared before
        /// the player and bridge are disposed. Each is disposed only if it implements IDisposable.
        /// </summary>
        public void Dispose()
        {
            // Cleanup eventhandler binding
            this.RemoveAllArchives();

            (this.Player as IDisposable)?.Dispose();
            (this.nativeTimelineServiceBridge as IDisposable)?.Dispose();
        }

        #region private methods

        private void TriggerRefreshRequest()
        {
            this.RefreshRequested?.Invoke(this, EventArgs.Empty);
        }

        private void OnArchivePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only MarkerCount changes lead to a refresh request, and other archive properties are
            // ignored.
            if (e.PropertyName == nameof(ITimelineArchive.MarkerCount))
            {
                this.TriggerRefreshRequest();
            }
        }

        /// <summary>
        /// Trace: a denied time shows the message and disarms the flag, and further denied calls
        /// while the selection has a nonzero span stay silent. An allowed time re-arms it. While
        /// the selection span is zero, the flag is re-armed before the check, so every denied call
        /// shows the message.
        /// </summary>
        private bool CheckIsTimelineAllowedAndShowMessage(DateTime timeUtc)
        {
            var isAllowed = this.timelineAccess.Allowed(timeUtc);

            // Show the message only once, even if the repeatedly call this callback. Determine the state by current access allowance state.
            if (isAllowed || this.SelectedTime.Span == TimeSpan.Zero)
            {
                this.shallShowMessageNextTime = true;
            }

            if (!isAllowed && this.shallShowMessageNextTime)
            {
                Logger.DebugFormat("Access is not allowed for timeUtc = {0}.", timeUtc);
                this.messageService.ShowMessage(Resource.AccessDenied);
                this.shallShowMessageNextTime = false;
            }

            return isAllowed;
        }

        #endregion

        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(TimelineService));
        private readonly ITimelineAccess timelineAccess;
        private readonly IMessageService messageService;

        private readonly INativeTimelineService nativeTimelineServiceBridge; // 27967
        private readonly ObservableRangeCollection<TimelineArchive> archives = new();
        private readonly ITimelineArchiveEntryFactory archiveEntryFactory = new TimelineArchiveEntryFactory();

        /// <summary>
        /// Next id handed to the bridge for a new archive's image playback control.
        /// </summary>
        private uint nextNativeCameraId = 1;
        private ITimelineArchive selectedArchive;
        private TimelineRange selectedTime = new(DateTime.UtcNow);
        /// <summary>
        /// Set once the message has been shown and cleared again by an allowed time or a zero-span
        /// selection.
        /// </summary>
        private bool shallShowMessageNextTime = true;
    }
}
