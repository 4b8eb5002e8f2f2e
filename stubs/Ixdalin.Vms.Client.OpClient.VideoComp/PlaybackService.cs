// Stand-in for the playback side of the native video component (Ixdalin.Vms.Client.OpClient.VideoComp, mixed-mode, in
// no part): the NVR playback service's contract as 074 calls it, and PlaybackServiceBridge, which keeps the playback
// position of the registered image controls, plays it on with a timer at the set speed and direction, and steps and
// jumps between the recordings of the archives the controls have open. It decodes and shows no video.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Ixdalin.Vms.Client.OpClient.VideoComp.Interface
{
    /// <summary>The playback position the service moved to.</summary>
    public class TimeChangedEventArgs : EventArgs
    {
        public TimeChangedEventArgs(DateTime currentTimeUtc)
        {
            this.CurrentTimeUtc = currentTimeUtc;
        }

        public DateTime CurrentTimeUtc { get; }
    }

    /// <summary>The recordings a jump to the next or previous event looks for.</summary>
    public enum EnumEventType
    {
        PlaybackEventTypeAny,
        PlaybackEventTypeCamMotion,
        PlaybackEventTypeCamAlarm,
        PlaybackEventTypeCamBookmark,
        PlaybackEventTypeCamPOS,
    }

    /// <summary>What a piece of an archive holds.</summary>
    [Flags]
    public enum ArchiveEntryType
    {
        ProgVideoDigital = 0x1,
        InterlVideoDigital = 0x2,
        DigAudio = 0x4,
        AnaAudio = 0x8,
        AlarmActiveState = 0x10,
        MotionActiveState = 0x20,
        SchedRecordNormal = 0x40,
        SchedRecordEvent = 0x80,
        SchedRecordAlarm = 0x100,
        SchedRecordAdhoc = 0x200,
        Protected = 0x400,
        Restricted = 0x800,
    }

    /// <summary>A piece of an archive: its start (UTC), length and what it holds.</summary>
    public class ArchiveEntry
    {
        public DateTime StartTime { get; set; }

        public TimeSpan Duration { get; set; }

        public ArchiveEntryType RecordingType { get; set; }
    }

    /// <summary>A video decoder played by the playback service; it has an archive open.</summary>
    public interface IImagePlaybackControl
    {
        /// <summary>The recordings of its archive.</summary>
        IList<ArchiveEntry> Recordings { get; }
    }

    /// <summary>An audio decoder played by the playback service.</summary>
    public interface IAudioPlaybackControl
    {
    }

    /// <summary>Plays the registered decoders together.</summary>
    public interface IPlaybackService
    {
        event EventHandler StopPlayback;

        event EventHandler<TimeChangedEventArgs> DateTimeChanged;

        void SetPlaySpeed(float speed);

        void Stop();

        void PlayForward();

        void PlayBackward();

        void SingleStepForward();

        void SingleStepBackward();

        bool MoveToFirst();

        bool MoveToLast();

        bool MoveToNextEvent(EnumEventType eventType);

        bool MoveToPrevEvent(EnumEventType eventType);

        void SetDateTimeUtc(DateTime timeUtc);
    }

    /// <summary>The playback service with its decoders, as the timeline uses it.</summary>
    public interface ITimelineService : IPlaybackService
    {
        /// <summary>Asked before a time is shown; false blocks it.</summary>
        void RegisterPermissionVerificationHandler(Func<DateTime, bool> handler);

        void AddImagePlaybackControl(IImagePlaybackControl control, uint cameraId);

        void RemoveImagePlaybackControl(IImagePlaybackControl control);

        void RemoveAllPlaybackControls();

        void AddAudioPlaybackControl(interop.dbserver.IArchive archive, interop.dbserver.IArchiveInfo archiveInfo, IAudioPlaybackControl control);

        void RemoveAudioPlaybackControl(IAudioPlaybackControl control);

        void PlayRecordingGaps(bool playGaps);

        /// <summary>The recordings of the camera's archive that overlap the time range.</summary>
        IList<ArchiveEntry> GetArchiveEntries(uint cameraId, DateTime startTimeUtc, DateTime endTimeUtc);
    }
}

namespace Ixdalin.Vms.Client.OpClient.VideoComp.PlaybackServiceBridge
{
    using Ixdalin.Vms.Client.OpClient.VideoComp.Interface;

    /// <summary>
    /// Stand-in for the bridge to the native playback service: one playback position for all registered decoders.
    /// </summary>
    public class PlaybackServiceBridge : ITimelineService, IDisposable
    {
        private static readonly TimeSpan Tick = TimeSpan.FromMilliseconds(200);
        private static readonly TimeSpan Step = TimeSpan.FromMilliseconds(40);
        private readonly object sync = new object();
        private readonly Dictionary<uint, IImagePlaybackControl> images = new Dictionary<uint, IImagePlaybackControl>();
        private readonly List<IAudioPlaybackControl> audios = new List<IAudioPlaybackControl>();
        private Func<DateTime, bool> permission = t => true;
        private Timer timer;
        private DateTime position = DateTime.UtcNow;
        private float speed = 1f;
        private int direction;

        public event EventHandler StopPlayback;

        public event EventHandler<TimeChangedEventArgs> DateTimeChanged;

        public bool PlaysRecordingGaps { get; private set; } = true;

        public void RegisterPermissionVerificationHandler(Func<DateTime, bool> handler) => this.permission = handler;

        public void AddImagePlaybackControl(IImagePlaybackControl control, uint cameraId)
        {
            lock (this.sync) this.images[cameraId] = control;
        }

        public void RemoveImagePlaybackControl(IImagePlaybackControl control)
        {
            lock (this.sync)
            {
                foreach (var id in this.images.Where(p => p.Value == control).Select(p => p.Key).ToList())
                {
                    this.images.Remove(id);
                }
            }
        }

        public void RemoveAllPlaybackControls()
        {
            lock (this.sync)
            {
                this.images.Clear();
                this.audios.Clear();
            }
        }

        public void AddAudioPlaybackControl(interop.dbserver.IArchive archive, interop.dbserver.IArchiveInfo archiveInfo, IAudioPlaybackControl control)
        {
            lock (this.sync) this.audios.Add(control);
        }

        public void RemoveAudioPlaybackControl(IAudioPlaybackControl control)
        {
            lock (this.sync) this.audios.Remove(control);
        }

        public void PlayRecordingGaps(bool playGaps) => this.PlaysRecordingGaps = playGaps;

        public IList<ArchiveEntry> GetArchiveEntries(uint cameraId, DateTime startTimeUtc, DateTime endTimeUtc)
        {
            lock (this.sync)
            {
                return this.images.TryGetValue(cameraId, out var control)
                    ? control.Recordings.Where(e => e.StartTime < endTimeUtc && e.StartTime + e.Duration > startTimeUtc).ToList()
                    : new List<ArchiveEntry>();
            }
        }

        public void SetPlaySpeed(float value) => this.speed = value;

        public void PlayForward() => this.Start(1);

        public void PlayBackward() => this.Start(-1);

        public void Stop()
        {
            lock (this.sync)
            {
                this.timer?.Dispose();
                this.timer = null;
                this.direction = 0;
            }
        }

        public void SingleStepForward() => this.MoveTo(this.position + Step);

        public void SingleStepBackward() => this.MoveTo(this.position - Step);

        public bool MoveToFirst() => this.MoveTo(this.Recordings(EnumEventType.PlaybackEventTypeAny).Select(e => (DateTime?)e.StartTime).Min());

        public bool MoveToLast() => this.MoveTo(this.Recordings(EnumEventType.PlaybackEventTypeAny).Select(e => (DateTime?)(e.StartTime + e.Duration)).Max());

        public bool MoveToNextEvent(EnumEventType eventType) =>
            this.MoveTo(this.Recordings(eventType).Where(e => e.StartTime > this.position).Select(e => (DateTime?)e.StartTime).Min());

        public bool MoveToPrevEvent(EnumEventType eventType) =>
            this.MoveTo(this.Recordings(eventType).Where(e => e.StartTime < this.position).Select(e => (DateTime?)e.StartTime).Max());

        public void SetDateTimeUtc(DateTime timeUtc) => this.MoveTo(timeUtc);

        public void Dispose() => this.Stop();

        private IEnumerable<ArchiveEntry> Recordings(EnumEventType eventType)
        {
            ArchiveEntryType wanted = eventType == EnumEventType.PlaybackEventTypeCamAlarm ? ArchiveEntryType.AlarmActiveState
                : eventType == EnumEventType.PlaybackEventTypeCamMotion ? ArchiveEntryType.MotionActiveState : 0;
            lock (this.sync)
            {
                return this.images.Values.SelectMany(c => c.Recordings)
                    .Where(e => eventType == EnumEventType.PlaybackEventTypeAny || (e.RecordingType & wanted) != 0).ToList();
            }
        }

        /// <summary>Moves to the time if it may be shown; the new time is reported from another thread, as the native service does.</summary>
        private bool MoveTo(DateTime? timeUtc)
        {
            if (timeUtc == null || !this.permission(timeUtc.Value))
            {
                return false;
            }

            this.position = timeUtc.Value;
            Task.Run(() => this.DateTimeChanged?.Invoke(this, new TimeChangedEventArgs(timeUtc.Value)));
            return true;
        }

        private void Start(int newDirection)
        {
            lock (this.sync)
            {
                this.direction = newDirection;
                this.timer = this.timer ?? new Timer(_ => this.Play(), null, Tick, Tick);
            }
        }

        /// <summary>Plays one tick on; playing forward stops at the present time.</summary>
        private void Play()
        {
            var next = this.position + TimeSpan.FromTicks((long)(Tick.Ticks * this.speed * this.direction));
            if (this.direction == 0)
            {
                return;
            }

            if (next > DateTime.UtcNow || !this.permission(next))
            {
                this.Stop();
                this.StopPlayback?.Invoke(this, EventArgs.Empty);
                return;
            }

            this.position = next;
            this.DateTimeChanged?.Invoke(this, new TimeChangedEventArgs(next));
        }
    }
}
