namespace Ixdalin.Cctv.VideoApi.Streaming
{
    using System;

    using Ixdalin.Cctv.VideoApi.Device;
    using Ixdalin.Cctv.VideoApi.Device.Stub;
    using Ixdalin.Cctv.VideoApi.Search.Engine;

    /// <summary>A player that can play in trick mode (frame by frame, as searches need).</summary>
    public interface ITrickable
    {
        bool TrickMode { get; set; }
    }

    public interface IMediaPlayerFactory
    {
        IMediaPlayer DoMake();

        ITrickable ConvertToTrickable(IMediaPlayer mediaPlayer);
    }

    /// <summary>An opened archive: its stream, the component and track that recorded it and where it lies.</summary>
    public class ArchiveAccessData
    {
        public ArchiveAccessData(object stream, IDeviceComponent sourceComponent, int trackId, IDataSourceLocator archiveLocator)
        {
            Stream = stream;
            SourceComponent = sourceComponent;
            TrackId = trackId;
            ArchiveLocator = archiveLocator;
        }

        public object Stream { get; }

        public IDeviceComponent SourceComponent { get; }

        public int TrackId { get; }

        public IDataSourceLocator ArchiveLocator { get; }
    }

    public class ArchiveAccessEventArgs : EventArgs
    {
        public ArchiveAccessEventArgs(ArchiveAccessData data)
        {
            Data = data;
        }

        public ArchiveAccessData Data { get; }
    }

    /// <summary>Opens the playback stream of an archive for a player; reports it by <see cref="StreamAccessCompleteRaised"/> (without a stream if it failed).</summary>
    public interface IPlaybackStreamAccessor
    {
        event EventHandler<ArchiveAccessEventArgs> StreamAccessCompleteRaised;

        void StartGetStream(ArchiveDescriptor descriptor, IStreamStyle streamStyle, object context);

        void StopGetStream();
    }

    public interface IPlaybackStreamAccessorFactory
    {
        IPlaybackStreamAccessor DoMake(IMediaPlayer mediaPlayer);
    }
}
