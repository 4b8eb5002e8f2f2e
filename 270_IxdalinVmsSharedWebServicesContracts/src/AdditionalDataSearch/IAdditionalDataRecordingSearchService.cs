namespace Ixdalin.Vms.Shared.WebServices.Contracts.AdditionalDataSearch
{
    using System.ServiceModel;

    /// <summary>
    /// Searches the additional data stored in the recordings of the given cameras: one search per
    /// session, started, polled through its results and cancelled.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface IAdditionalDataRecordingSearchService
    {
        [OperationContract]
        [FaultContract(typeof(SearchFault))]
        void StartSearch(RecordingSearchParameter recordingSearchParameter);

        [OperationContract]
        [FaultContract(typeof(SearchFault))]
        void CancelSearch();

        [OperationContract]
        [FaultContract(typeof(SearchFault))]
        SearchResult GetSearchResult();
    }
}
