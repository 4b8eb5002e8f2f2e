namespace Ixdalin.Cctv.VideoApi.Device.Stub
{
    using System;

    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Cctv.VideoApi.Device;
    using Ixdalin.Cctv.VideoApi.Search.Engine;

    /// <summary>An archive as a recorder serves it: the component that recorded it and where it lies.</summary>
    public class ArchiveDescriptor
    {
        public ArchiveDescriptor(IDeviceComponent sourceComponent, IDataSourceLocator archiveOwnerLocator, BvipPlaybackMode playbackMode)
        {
            SourceComponent = sourceComponent;
            ArchiveOwnerLocator = archiveOwnerLocator;
            PlaybackMode = playbackMode;
        }

        public IDeviceComponent SourceComponent { get; }

        public IDataSourceLocator ArchiveOwnerLocator { get; }

        public BvipPlaybackMode PlaybackMode { get; }
    }

    /// <summary>The stub of an archive: what is needed to open it.</summary>
    public class ArchiveStub
    {
        public ArchiveStub(ArchiveDescriptor desc)
        {
            Desc = desc;
        }

        public ArchiveDescriptor Desc { get; }
    }

    public class StubAccessSucceededEventArgs : EventArgs
    {
        public StubAccessSucceededEventArgs(ArchiveStub archiveStub)
        {
            ArchiveStub = archiveStub;
        }

        public ArchiveStub ArchiveStub { get; }
    }

    public class StubAccessFailedEventArgs : EventArgs
    {
        public StubAccessFailedEventArgs(ArchiveStubSource source)
        {
            Source = source;
        }

        public ArchiveStubSource Source { get; }
    }

    /// <summary>Finds the archive stub of a recording source; reports it by <see cref="AccessSucceeded"/> or <see cref="AccessFailed"/>.</summary>
    public interface IArchiveStubAccessor
    {
        event EventHandler<StubAccessSucceededEventArgs> AccessSucceeded;

        event EventHandler<StubAccessFailedEventArgs> AccessFailed;

        void StartGetArchiveStub(ArchiveStubSource source, object context, BvipPlaybackMode playbackMode);
    }

    public interface IArchiveStubAccessorFactory
    {
        IArchiveStubAccessor DoMake();
    }
}
