namespace Ixdalin.Cctv.VideoApi.Search.Engine
{
    using System;
    using System.Collections.Generic;

    using Ixdalin.Cctv.VideoApi.Search.Query;
    using Ixdalin.Cctv.VideoApi.Search.Result;
    using Ixdalin.Cctv.VideoApi.Utility;

    /// <summary>Where the data searched lies (an archive of a recorder).</summary>
    public interface IDataSourceLocator
    {
    }

    /// <summary>Runs a query over data sources; raises <see cref="SearchCompleteRaised"/> when done.</summary>
    public interface ISearchEngine
    {
        event EventHandler<SingleTypedObjectEventArgs<object>> SearchCompleteRaised;

        IEnumerable<ISearchResult> SearchResult { get; }

        void Start(IList<IDataSourceLocator> locators, ISearchQuery query, object context);

        void Stop();
    }

    /// <summary>Reports an engine's results while it searches.</summary>
    public interface ISearchResultProvider
    {
        event EventHandler<SingleTypedObjectEventArgs<ISearchResult>> IntermediateResultAvailable;
    }

    public interface ISearchEngineFactory
    {
        /// <summary>The engine that runs queries of that type; null if none does.</summary>
        ISearchEngine DoMake(Type queryType);

        ISearchResultProvider DoMake(ISearchEngine searchEngine);
    }

    /// <summary>A search method offered for an archive: its plug-in id, name and the configuration recorded with it.</summary>
    public class MethodData
    {
        public MethodData(uint id, string name, byte[] configuration)
        {
            Id = id;
            Name = name;
            Configuration = configuration;
        }

        public uint Id { get; }

        public string Name { get; }

        public byte[] Configuration { get; }
    }
}
