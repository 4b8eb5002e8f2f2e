// Stand-in for interop.VSDKToDiBosAdapter, the COM interop assembly of the native adapter that turns a recorder
// track into a DiBos-style archive object. Only the member the caller uses. The stand-in factory hands out an
// archive record that keeps the arguments it was created with.
using System.Runtime.InteropServices;

namespace interop.VSDKToDiBosAdapter
{
    [Guid("48192323-9E6A-4635-98B0-D43ADA4BCCE0")]
    public interface IFactory
    {
        object Create(string name, int trackId, int timeout, bool coloredTimeline, int streamingProtocol,
            string connectionProtocol, object mediaDatabase, bool dummyArchive);
    }

    /// <summary>What the stand-in factory creates: the archive's arguments.</summary>
    public class AdaptedArchive
    {
        public string Name { get; set; }
        public int TrackId { get; set; }
        public int Timeout { get; set; }
        public bool ColoredTimeline { get; set; }
        public int StreamingProtocol { get; set; }
        public string ConnectionProtocol { get; set; }
        public object MediaDatabase { get; set; }
        public bool DummyArchive { get; set; }
    }

    public class FactoryClass : IFactory
    {
        public object Create(string name, int trackId, int timeout, bool coloredTimeline, int streamingProtocol,
            string connectionProtocol, object mediaDatabase, bool dummyArchive)
        {
            return new AdaptedArchive
            {
                Name = name, TrackId = trackId, Timeout = timeout, ColoredTimeline = coloredTimeline,
                StreamingProtocol = streamingProtocol, ConnectionProtocol = connectionProtocol,
                MediaDatabase = mediaDatabase, DummyArchive = dummyArchive
            };
        }
    }
}
