// Stand-in for the Video API's search and playback-access layer (archive stubs, playback streams, search engines of the
// outside SDK): it reaches no recorder. The recordings are the stand-in's own (StandInArchives): a recorded span of a
// device's track with the VCA method that ran (its id and configuration) and the motion cells it saw (one bit a cell).
// An archive stub is found for a recorded track, its playback stream opens in the style asked for, the VCA algorithm
// search gives the methods recorded in a time span, and a VCA search the recorded spans of that span whose motion
// cells meet the configuration's cells, cut to the span. A track without recordings: the stub access fails and the
// stream access completes without a stream.
namespace Ixdalin.Cctv.VideoApi.Imp
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixdalin.Cctv.DeviceApi;
    using Ixdalin.Cctv.VideoApi.Device;
    using Ixdalin.Cctv.VideoApi.Device.Stub;
    using Ixdalin.Cctv.VideoApi.Search.Engine;
    using Ixdalin.Cctv.VideoApi.Search.Query;
    using Ixdalin.Cctv.VideoApi.Search.Result;
    using Ixdalin.Cctv.VideoApi.Search.Vca;
    using Ixdalin.Cctv.VideoApi.Streaming;
    using Ixdalin.Cctv.VideoApi.Utility;

    /// <summary>A recorded span of a track.</summary>
    public class StandInRecording
    {
        public StandInRecording(DateTime start, DateTime end, uint methodId, byte[] configuration, byte[] motionCells)
        {
            Start = start;
            End = end;
            MethodId = methodId;
            Configuration = configuration;
            MotionCells = motionCells;
        }

        public DateTime Start { get; }

        public DateTime End { get; }

        public uint MethodId { get; }

        public byte[] Configuration { get; }

        public byte[] MotionCells { get; }
    }

    /// <summary>The stand-in's recordings, by device address and track.</summary>
    public static class StandInArchives
    {
        private static readonly Dictionary<string, List<StandInRecording>> Recordings = new Dictionary<string, List<StandInRecording>>();

        public static void Add(string networkAddress, int track, StandInRecording recording)
        {
            lock (Recordings)
            {
                string key = networkAddress + "/" + track;
                if (!Recordings.TryGetValue(key, out var list)) Recordings[key] = list = new List<StandInRecording>();
                list.Add(recording);
            }
        }

        public static void Remove(string networkAddress, int track)
        {
            lock (Recordings) Recordings.Remove(networkAddress + "/" + track);
        }

        internal static StandInRecording[] Find(string networkAddress, int track)
        {
            lock (Recordings) return Recordings.TryGetValue(networkAddress + "/" + track, out var list) ? list.ToArray() : null;
        }
    }

    /// <summary>A recorded track of a device.</summary>
    public class StandInArchiveLocator : IDataSourceLocator
    {
        public StandInArchiveLocator(string networkAddress, int track)
        {
            NetworkAddress = networkAddress;
            Track = track;
        }

        public string NetworkAddress { get; }

        public int Track { get; }

        internal StandInRecording[] Recordings => StandInArchives.Find(NetworkAddress, Track);
    }

    /// <summary>The recorder that holds a stand-in archive, as the component that recorded it names it.</summary>
    internal class StandInRecorder : IDeviceProxy
    {
        public StandInRecorder(string networkAddress)
        {
            DeviceData = new DeviceData(networkAddress, 0, null, null, default(StreamProcessingType), null, networkAddress, null, false, null, new string[0]);
        }

        public IDeviceData DeviceData { get; }

        public IEnumerable<IDeviceComponent> Components => new IDeviceComponent[0];
    }

    /// <summary>The stand-in's recorders know a camera as it is configured.</summary>
    public class CameraAdapter : Ixdalin.Cctv.VideoApi.Shared.ICameraAdapter
    {
        public ICamera AdaptCamera(ICamera camera, IRecorder recorder) => camera;
    }

    public class ArchiveStubAccessorFactory : IArchiveStubAccessorFactory
    {
        public IArchiveStubAccessor DoMake() => new ArchiveStubAccessor();

        private class ArchiveStubAccessor : IArchiveStubAccessor
        {
            public event EventHandler<StubAccessSucceededEventArgs> AccessSucceeded;

            public event EventHandler<StubAccessFailedEventArgs> AccessFailed;

            public void StartGetArchiveStub(ArchiveStubSource source, object context, BvipPlaybackMode playbackMode)
            {
                var locator = new StandInArchiveLocator(source.ConnectingData?.IpAddress, source.InputNumber);
                if (locator.Recordings == null)
                {
                    AccessFailed?.Invoke(this, new StubAccessFailedEventArgs(source));
                    return;
                }
                var input = new StandInVideoInput(locator.NetworkAddress, source.InputNumber) { Owner = new StandInRecorder(locator.NetworkAddress) };
                AccessSucceeded?.Invoke(this, new StubAccessSucceededEventArgs(new ArchiveStub(new ArchiveDescriptor(input, locator, playbackMode))));
            }
        }
    }

    /// <summary>A player of the stand-in's recordings: it keeps its position, speed and state.</summary>
    public class StandInMediaPlayer : IMediaPlayer, ITrickable
    {
        public event EventHandler<TimeChangedEventArgs> PlaybackTimeChanged { add { } remove { } }

        public event EventHandler<PlayerStateChangeEventArgs> PlayerStateChanged { add { } remove { } }

        public bool IsPlaying { get; private set; }

        public PlaybackSpeed Speed { get; set; }

        public PlaybackDirection Direction { get; set; }

        public DateTime CurrentPositionUtc { get; set; }

        public bool TrickMode { get; set; }

        public void Play() => IsPlaying = true;

        public void Pause() => IsPlaying = false;

        public void StepForward()
        {
        }

        public void StepBackward()
        {
        }
    }

    public class MediaPlayerFactory : IMediaPlayerFactory
    {
        public IMediaPlayer DoMake() => new StandInMediaPlayer();

        public ITrickable ConvertToTrickable(IMediaPlayer mediaPlayer) => (StandInMediaPlayer)mediaPlayer;
    }

    /// <summary>The playback stream of a stand-in archive, opened in a style for a player.</summary>
    public class StandInPlaybackStream
    {
        public StandInPlaybackStream(StandInArchiveLocator archive, IStreamStyle style, IMediaPlayer player)
        {
            Archive = archive;
            Style = style;
            Player = player;
        }

        public StandInArchiveLocator Archive { get; }

        public IStreamStyle Style { get; }

        public IMediaPlayer Player { get; }
    }

    public class PlaybackStreamAccessorFactory : IPlaybackStreamAccessorFactory
    {
        public IPlaybackStreamAccessor DoMake(IMediaPlayer mediaPlayer) => new PlaybackStreamAccessor(mediaPlayer);

        private class PlaybackStreamAccessor : IPlaybackStreamAccessor
        {
            private readonly IMediaPlayer player;

            public PlaybackStreamAccessor(IMediaPlayer player)
            {
                this.player = player;
            }

            public event EventHandler<ArchiveAccessEventArgs> StreamAccessCompleteRaised;

            public void StartGetStream(ArchiveDescriptor descriptor, IStreamStyle streamStyle, object context)
            {
                var archive = descriptor.ArchiveOwnerLocator as StandInArchiveLocator;
                var stream = archive?.Recordings != null ? new StandInPlaybackStream(archive, streamStyle, player) : null;
                StreamAccessCompleteRaised?.Invoke(this, new ArchiveAccessEventArgs(new ArchiveAccessData(stream, descriptor.SourceComponent, archive?.Track ?? 0, archive)));
            }

            public void StopGetStream()
            {
            }
        }
    }

    /// <summary>A query and its data; the engine is chosen by its type.</summary>
    public class VcaAlgorithmSearchQuery : ISearchQuery
    {
        public VcaAlgorithmSearchQuery(ISearchQueryData data)
        {
            Data = data;
        }

        public ISearchQueryData Data { get; }
    }

    public class VcaSearchQuery : VcaAlgorithmSearchQuery
    {
        public VcaSearchQuery(ISearchQueryData data)
            : base(data)
        {
        }
    }

    public class SearchQueryFactory : ISearchQueryFactory, IGenericFactory
    {
        public TResult DoMake<TResult, TData>(TData data)
        {
            object query = data is VcaSearchQueryData ? new VcaSearchQuery((ISearchQueryData)data)
                : data is VcaAlgorithmSearchQueryData ? new VcaAlgorithmSearchQuery((ISearchQueryData)data) : null;
            return (TResult)query;
        }
    }

    public class SearchEngineFactory : ISearchEngineFactory
    {
        public ISearchEngine DoMake(Type queryType)
        {
            return typeof(VcaAlgorithmSearchQuery).IsAssignableFrom(queryType) ? new VcaSearchEngine() : null;
        }

        public ISearchResultProvider DoMake(ISearchEngine searchEngine) => (VcaSearchEngine)searchEngine;

        /// <summary>Searches the recordings of the stand-in archives; reports progress a recording at a time.</summary>
        private class VcaSearchEngine : ISearchEngine, ISearchResultProvider
        {
            private readonly List<ISearchResult> results = new List<ISearchResult>();

            public event EventHandler<SingleTypedObjectEventArgs<object>> SearchCompleteRaised;

            public event EventHandler<SingleTypedObjectEventArgs<ISearchResult>> IntermediateResultAvailable;

            public IEnumerable<ISearchResult> SearchResult => results;

            public void Start(IList<IDataSourceLocator> locators, ISearchQuery query, object context)
            {
                var data = (VcaAlgorithmSearchQueryData)query.Data;
                DateTime start = data.Time.Start, end = data.Time.End;
                var recordings = locators.OfType<StandInArchiveLocator>().SelectMany(l => l.Recordings ?? new StandInRecording[0])
                    .Where(r => r.Start < end && r.End > start).ToList();
                if (data is VcaSearchQueryData search)
                {
                    var cells = search.Configuration as byte[] ?? new byte[0];
                    var intervals = new List<KeyValuePair<DateTime, DateTime>>();
                    for (int i = 0; i < recordings.Count; i++)
                    {
                        var r = recordings[i];
                        if (r.MotionCells.Zip(cells, (a, b) => a & b).Any(b => b != 0))
                        {
                            intervals.Add(new KeyValuePair<DateTime, DateTime>(r.Start > start ? r.Start : start, r.End < end ? r.End : end));
                        }
                        IntermediateResultAvailable?.Invoke(this, new SingleTypedObjectEventArgs<ISearchResult>(new VcaSearchProgressResult((i + 1) * 100 / recordings.Count)));
                    }
                    results.Add(new VcaSearchResult(intervals.OrderBy(s => s.Key).ToList()));
                }
                else
                {
                    results.Add(new VcaAlgorithmSearchResult(recordings.GroupBy(r => r.MethodId).Select(g => new KeyValuePair<uint, object>(g.Key, g.First().Configuration)).ToList()));
                }
                SearchCompleteRaised?.Invoke(this, new SingleTypedObjectEventArgs<object>(results));
            }

            public void Stop()
            {
            }
        }
    }

    /// <summary>The search plug-ins installed with the stand-in: which implement a recorded VCA method.</summary>
    public class VcaMethodService : IVcaMethodService
    {
        private static readonly List<Tuple<uint, uint, string>> Plugins = new List<Tuple<uint, uint, string>>();

        /// <summary>Installs a plug-in that searches recordings of the method; its ranking and licence go to the descriptors.</summary>
        public static void Install(uint methodId, uint pluginId, string name, int ranking, bool needsLicense)
        {
            lock (Plugins) Plugins.Add(Tuple.Create(methodId, pluginId, name));
            MethodDescriptorProvider.Register(new MethodDescriptor(pluginId, ranking, needsLicense));
        }

        public IEnumerable<KeyValuePair<uint, string>> GetMethods(uint methodId)
        {
            lock (Plugins) return Plugins.Where(p => p.Item1 == methodId).Select(p => new KeyValuePair<uint, string>(p.Item2, p.Item3)).ToList();
        }
    }
}
