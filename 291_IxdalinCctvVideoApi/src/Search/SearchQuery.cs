namespace Ixdalin.Cctv.VideoApi.Search.Query
{
    using System;

    /// <summary>A query a search engine runs; its type picks the engine.</summary>
    public interface ISearchQuery
    {
        ISearchQueryData Data { get; }
    }

    /// <summary>What a query is made of.</summary>
    public interface ISearchQueryData
    {
    }

    /// <summary>Makes queries from their data (through <see cref="Utility.IGenericFactory"/>).</summary>
    public interface ISearchQueryFactory
    {
    }

    /// <summary>The time span searched, in UTC.</summary>
    public class TimeStampQueryComponent
    {
        public TimeStampQueryComponent(DateTime start, DateTime end, bool isLocalTime)
        {
            Start = start;
            End = end;
            IsLocalTime = isLocalTime;
        }

        public DateTime Start { get; }

        public DateTime End { get; }

        public bool IsLocalTime { get; }
    }

    /// <summary>The device and track whose recordings are searched.</summary>
    public class ArchiveProducerQueryComponent
    {
        public ArchiveProducerQueryComponent(string ipAddress, int trackId)
        {
            IpAddress = ipAddress;
            TrackId = trackId;
        }

        public string IpAddress { get; }

        public int TrackId { get; }
    }

    /// <summary>The motion data (MDS) part of a query.</summary>
    public interface IMdsQueryComponent
    {
    }

    public class MdsQueryComponent : IMdsQueryComponent
    {
    }

    /// <summary>A search for the VCA methods (and their configurations) recorded with an archive.</summary>
    public class VcaAlgorithmSearchQueryData : ISearchQueryData
    {
        public VcaAlgorithmSearchQueryData(TimeStampQueryComponent time, ArchiveProducerQueryComponent producer)
        {
            Time = time;
            Producer = producer;
        }

        public TimeStampQueryComponent Time { get; }

        public ArchiveProducerQueryComponent Producer { get; }
    }

    /// <summary>A search of an archive's recordings with one VCA method's configuration.</summary>
    public class VcaSearchQueryData : VcaAlgorithmSearchQueryData
    {
        public VcaSearchQueryData(TimeStampQueryComponent time, ArchiveProducerQueryComponent producer, IMdsQueryComponent mds, object configuration)
            : base(time, producer)
        {
            Mds = mds;
            Configuration = configuration;
        }

        public IMdsQueryComponent Mds { get; }

        public object Configuration { get; }
    }
}
