using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using Ixdalin.Vms.Shared.WebServices.Contracts.AdditionalDataSearch;

namespace Ixdalin.Vms.Backend.Shared.AdapterWebInterface
{
    /// <summary>
    /// The web service of the additional-data search adapter (016): one search per session over the
    /// recordings of the given cameras, polled for its rows (written from 016's service and callers).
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

    [DataContract]
    public class RecordingSearchParameter
    {
        [DataMember] public int MaxSearchResultRowsPerCall { get; set; }
        [DataMember] public RecordingInfo[] RecordingInfos { get; set; }
        /// <summary>Conditions combined with AND; null matches any additional data.</summary>
        [DataMember] public AttributeCondition[] AttributeFilter { get; set; }
    }

    /// <summary>
    /// A camera, the recorders holding its recordings and the time spans to search there.
    /// </summary>
    [DataContract]
    public class RecordingInfo
    {
        [DataMember] public Guid Camera { get; set; }
        [DataMember] public string CameraNetworkAddress { get; set; }
        [DataMember] public int CameraNumber { get; set; }
        [DataMember] public string[] RecorderConnectionUri { get; set; }
        [DataMember] public SearchInterval[] TimeIntervalsUtc { get; set; }
    }

    /// <summary>A time span; an open bound (null) searches all of that side.</summary>
    [DataContract]
    public class SearchInterval
    {
        [DataMember] public DateTime? StartTimeUtc { get; set; }
        [DataMember] public DateTime? EndTimeUtc { get; set; }
    }

    [DataContract]
    public class SearchFault
    {
        [DataMember] public string Message { get; set; }
    }
}
