using Ixdalin.Vms.Shared.WebServices.Contracts.LogbookSearch;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.AdditionalDataSearchService.SearchClients
{
    /// <summary>
    /// The logbook search as the additional-data search uses it: the logbook search service's
    /// operations, and whether the server has a logbook search at all.
    /// </summary>
    internal interface ILogbookSearch
    {
        bool IsSearchEnabled();

        /// <summary>
        /// Starts a search; false when it could not be started.
        /// </summary>
        bool StartSearch(SearchParameter searchParameter);

        SearchState GetSearchState();

        SearchResult GetSearchResult();

        void CancelSearch();

        AdditionalDataAttribute[] GetAdditionalDataAttributes();
    }
}
