using System;
using Ixdalin.Cctv.VideoApi.Streaming;
using log4net;

namespace Ixdalin.Vms.Client.OpClient.Playback.TimelineService.Nvr
{
  /// <summary>
  /// Tightly couples 2 different instances of <see cref="IMediaPlayer" /> to stay in sync.
  /// </summary>
  internal sealed class MediaPlayerSynchronizerDecorator : ITimelineMediaPlayer
  {
    private static readonly ILog Logger = LogManager.GetLogger(typeof(MediaPlayerSynchronizerDecorator));
    private readonly ITimelineMediaPlayer master;
    private IMediaPlayer slave;
    private int slaveReferenceCount;

    /// <summary>
    /// Initializes a new instance of the <see cref="MediaPlayerSynchronizerDecorator" /> class.
    /// </summary>
    /// <param name="master">Master media player.</param>
    /// <exception cref="ArgumentNullException"><paramref name="master" />is <see langword="null" />.</exception>
    public MediaPlayerSynchronizerDecorator(ITimelineMediaPlayer master)
    {
      this.master = master ?? throw new ArgumentNullException(nameof(master));
      // The decorator re-raises master events with itself as sender, so subscribers see one player
      // whether or not a slave is attached.
      this.master.PlaybackTimeChanged += OnPlaybackTimeChanged;
      this.master.PlayerStateChanged += OnPlayerStateChanged;
    }

    /// <inheritdoc />
    public void Dispose()
    {
      // Unsubscribing before disposing master keeps a disposed player from calling back into this
      // instance.
      master.PlaybackTimeChanged -= OnPlaybackTimeChanged;
      master.PlayerStateChanged -= OnPlayerStateChanged;
      (master as IDisposable)?.Dispose();
    }

    /// <inheritdoc />
    public event EventHandler<TimeChangedEventArgs> PlaybackTimeChanged;

    /// <inheritdoc />
    public event EventHandler<PlayerStateChangeEventArgs> PlayerStateChanged;

    /// <inheritdoc />
    public bool IsPlaying => master.IsPlaying;

    /// <inheritdoc />
    public PlaybackSpeed Speed
    {
      get => master.Speed;
      set
      {
        master.Speed = value;
        // Speed and direction are mirrored only while a slave exists; a slave added later picks
        // them up in AddSlave.
        if (slave != null)
        {
          slave.Speed = value;
        }
      }
    }

    /// <inheritdoc />
    public PlaybackDirection Direction
    {
      get => master.Direction;
      set
      {
        master.Direction = value;
        if (slave != null)
        {
          slave.Direction = value;
        }
      }
    }

    /// <inheritdoc />
    public DateTime CurrentPositionUtc
    {
      get => master.CurrentPositionUtc;
      set
      {
        master.CurrentPositionUtc = value;
        // Master moves first and the slave copies its resulting position, so the master stays the
        // reference time.
        SyncMediaPlayers();
      }
    }

    /// <inheritdoc />
    public void Play()
    {
      master.Play();
      slave?.Play();
    }

    /// <inheritdoc />
    public void Pause()
    {
      master.Pause();
      slave?.Pause();
    }

    /// <inheritdoc />
    public void StepForward()
    {
      // Both players are paused first so stepping compares two still positions.
      if (slave != null)
      {
        Pause();
        // Master passed current time element.
        var slaveTime = slave.CurrentPositionUtc;
        var masterTime = master.CurrentPositionUtc;
        // If the slave is already ahead, the master catches up by one frame and the slave snaps to
        // it. Otherwise the slave steps and the master is moved to the slave's new frame time, so
        // neither player skips a frame the other shows.
        if (slaveTime > masterTime)
        {
          master.StepForward();
          // Moving master player also moves slave player
          SyncMediaPlayers();
        }
        else
        {
          slave.StepForward();
          // Ask slave player for this frame time.
          master.CurrentPositionUtc = slave.CurrentPositionUtc;
        }
      }
      else
      {
        master.StepForward();
      }
    }

    /// <inheritdoc />
    public void StepBackward()
    {
      if (slave != null)
      {
        Pause();
        // Master passed current time element.
        var slaveTime = slave.CurrentPositionUtc;
        var masterTime = master.CurrentPositionUtc;
        // Mirror of StepForward: whichever player is further back leads the step, the other
        // follows its position.
        if (slaveTime < masterTime)
        {
          master.StepBackward();
          // Moving master player also moves slave player
          SyncMediaPlayers();
        }
        else
        {
          slave.StepBackward();
          // Ask slave player for this frame time.
          master.CurrentPositionUtc = slave.CurrentPositionUtc;
        }
      }
      else
      {
        master.StepBackward();
      }
    }

    /// <inheritdoc />
    public void JumpToLastRecording()
    {
      master.JumpToLastRecording();
      SyncMediaPlayers();
    }

    /// <inheritdoc />
    public void JumpToFirstRecording()
    {
      master.JumpToFirstRecording();
      SyncMediaPlayers();
    }

    /// <inheritdoc />
    public void JumpToNextRecording(RecordingMode mode)
    {
      master.JumpToNextRecording(mode);
      SyncMediaPlayers();
    }

    /// <inheritdoc />
    public void JumpToPreviousRecording(RecordingMode mode)
    {
      master.JumpToPreviousRecording(mode);
      SyncMediaPlayers();
    }

    /// <summary>
    /// Adds a slave media player. Starts to follow master media about sync on speed, play/pause state, position and direction changes.
    /// </summary>
    /// <param name="player">Media player instance,</param>
    public void AddSlave(IMediaPlayer player)
    {
      // Only the first player offered becomes the slave; a different player is logged and ignored,
      // but its later state changes still apply to the current slave.
      if (this.slave == null)
      {
        slave = player;
      }

      if (slave == player)
      {
        // Adding the same player again only counts up, so it stays attached until RemoveSlave has
        // been called as many times. For example, two AddSlave calls followed by one RemoveSlave
        // leave it attached.
        ++slaveReferenceCount;
      }
      else
      {
        Logger.Warn("Only one media player instance is supported for synchronization with main media player.");
      }

      // Sync media player and set same Play/Pause state after adding.
      SyncMediaPlayers();
      slave.Speed = master.Speed;
      slave.Direction = master.Direction;
      if (master.IsPlaying)
      {
        slave.Play();
      }
      else
      {
        slave.Pause();
      }
    }

    /// <summary>
    /// Removes the slave media player.
    /// </summary>
    /// <param name="player">Media player instance.</param>
    public void RemoveSlave(IMediaPlayer player)
    {
      // Removing an unknown player, or removing more times than it was added, is ignored, so the
      // count never goes below zero.
      if (player != slave || slaveReferenceCount == 0)
      {
        return;
      }

      --slaveReferenceCount;
      if (slaveReferenceCount == 0)
      {
        slave = null;
      }
    }

    /// <summary>
    /// Always copies master to slave, never the reverse; a missing slave makes this a no-op.
    /// </summary>
    private void SyncMediaPlayers()
    {
      if (slave != null)
      {
        slave.CurrentPositionUtc = master.CurrentPositionUtc;
      }
    }

    private void OnPlaybackTimeChanged(object sender, TimeChangedEventArgs e)
    {
      PlaybackTimeChanged?.Invoke(this, e);
    }

    private void OnPlayerStateChanged(object sender, PlayerStateChangeEventArgs e)
    {
      PlayerStateChanged?.Invoke(this, e);
    }
  }
}
