namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent
{
    using System;

    /// <summary>The two live streams of a camera (either may be null) and the stream number its configuration names.</summary>
    public class StreamAvailableEventArgs : EventArgs
    {
        public StreamAvailableEventArgs(object stream1, object stream2)
            : this(stream1, stream2, null)
        {
        }

        public StreamAvailableEventArgs(object stream1, object stream2, int? configuredLiveStreamNumber)
        {
            Streams = new[] { stream1, stream2 };
            ConfiguredLiveStreamNumber = configuredLiveStreamNumber;
        }

        public object[] Streams { get; }

        public int? ConfiguredLiveStreamNumber { get; }
    }

    /// <summary>Why a video stream could not be opened.</summary>
    public enum StreamNotAvailableReason
    {
        None,
        Unauthorized,
        BadConnection,
    }

    /// <summary>No stream could be opened, and why.</summary>
    public class StreamNotAvailableEventArgs : EventArgs
    {
        public StreamNotAvailableEventArgs(StreamNotAvailableReason reason)
        {
            Reason = reason;
        }

        public StreamNotAvailableReason Reason { get; }
    }
}
