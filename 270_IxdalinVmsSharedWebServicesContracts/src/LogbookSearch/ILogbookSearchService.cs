namespace Ixdalin.Vms.Shared.WebServices.Contracts.LogbookSearch
{
    using System.ServiceModel;

    /// <summary>
    /// Searches the central server's logbook: one search per session, started, polled for its state
    /// and read once it is done.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface ILogbookSearchService
    {
        [OperationContract]
        [FaultContract(typeof(LogbookSearchFault))]
        void StartSearch(SearchParameter searchParameter);

        [OperationContract]
        SearchState GetSearchState();

        [OperationContract]
        [FaultContract(typeof(LogbookSearchFault))]
        SearchResult GetSearchResult();

        [OperationContract]
        void CancelSearch();

        /// <summary>
        /// The additional data attributes the logbook holds, with the short ids its filters use.
        /// </summary>
        [OperationContract]
        AdditionalDataAttribute[] GetAdditionalDataAttributes();
    }
}
