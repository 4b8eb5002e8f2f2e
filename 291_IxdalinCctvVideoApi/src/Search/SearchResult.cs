namespace Ixdalin.Cctv.VideoApi.Search.Result
{
    using System;
    using System.Collections.Generic;

    public interface ISearchResult
    {
    }

    /// <summary>The spans (start, end) that matched a VCA search.</summary>
    public class VcaSearchResult : ISearchResult
    {
        public VcaSearchResult(IEnumerable<KeyValuePair<DateTime, DateTime>> intervals)
        {
            Intervals = intervals;
        }

        public IEnumerable<KeyValuePair<DateTime, DateTime>> Intervals { get; }
    }

    /// <summary>How far a VCA search is, in percent.</summary>
    public class VcaSearchProgressResult : ISearchResult
    {
        public VcaSearchProgressResult(int progress)
        {
            Progress = progress;
        }

        public int Progress { get; }
    }

    /// <summary>The search methods recorded with an archive: method id and its configuration.</summary>
    public class VcaAlgorithmSearchResult : ISearchResult
    {
        private readonly IEnumerable<KeyValuePair<uint, object>> methods;

        public VcaAlgorithmSearchResult(IEnumerable<KeyValuePair<uint, object>> methods)
        {
            this.methods = methods;
        }

        public IEnumerable<KeyValuePair<uint, object>> GetSearchMethods()
        {
            return methods;
        }
    }
}
