/*
 * Data contracts for logbook searches. A SearchParameter sets the time window, the row limit and
 * the filters, and the server answers with a SearchResult of rows. Progress and end states are
 * reported through SearchState, and a rejected request comes as a LogbookSearchFault whose code
 * gives the reason. Additional data travels as AdditionalDataValue pairs keyed by an int short id,
 * and AdditionalDataAttribute maps each short id to its string id.
 */
namespace Ixdalin.Vms.Shared.WebServices.Contracts.LogbookSearch
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The state of a logbook search. The operator client's states and the server's own end states
    /// of a query are both reported through it.
    /// </summary>
    [DataContract]
    public enum SearchState
    {
        /// <summary>
        /// Start is 0 and so the default value. The other members follow by implicit numbering:
        /// InProgress is 1, Completed is 2, and so on up to InternalError at 15.
        /// </summary>
        [EnumMember] Start = 0,
        [EnumMember] InProgress,
        [EnumMember] Completed,
        [EnumMember] Finished,
        [EnumMember] TooMuchResults,
        [EnumMember] Canceled,
        [EnumMember] CriteriaNotSupported,
        [EnumMember] Fault,
        [EnumMember] ClientTimeout,
        [EnumMember] ServerTimeout,
        [EnumMember] SearchParametersInvalid,
        [EnumMember] ServerConnectionTimeOut,
        [EnumMember] UnknownDevices,
        [EnumMember] BadQuery,
        [EnumMember] QueryExecutionFailed,
        [EnumMember] InternalError,
    }

    [DataContract]
    public class SearchParameter
    {
        [DataMember] public int MaxRowCount { get; set; }
        [DataMember] public bool IsVideoSearch { get; set; }
        [DataMember] public DateTime StartTimeUtc { get; set; }
        [DataMember] public DateTime EndTimeUtc { get; set; }
        [DataMember] public string[] EventFilter { get; set; }
        [DataMember] public Guid[] DeviceFilter { get; set; }
        /// <summary>
        /// Filters use the same AdditionalDataValue type that result rows carry, so a value taken
        /// from a row can be fed back as a filter.
        /// </summary>
        [DataMember] public AdditionalDataValue[] AdditionalDataFilter { get; set; }
    }

    /// <summary>
    /// A value of an additional data attribute, the attribute named by its short id.
    /// </summary>
    [DataContract]
    public class AdditionalDataValue
    {
        [DataMember] public int AttributeShortId { get; set; }
        [DataMember] public string Value { get; set; }
    }

    [DataContract]
    public class AdditionalDataAttribute
    {
        [DataMember] public string AttributeId { get; set; }
        [DataMember] public int AttributeShortId { get; set; }
    }

    [DataContract]
    public class SearchResultRow
    {
        [DataMember] public DateTime LoggingTimeUtc { get; set; }
        [DataMember] public DateTime EventTimeUtc { get; set; }
        [DataMember] public string EventName { get; set; }
        [DataMember] public string CamerasTriggered { get; set; }
        /// <summary>
        /// CamerasTriggered is a single string, and CamerasTriggeredGuids carries the camera ids as
        /// Guids; the contract does not tie the two together.
        /// </summary>
        [DataMember] public Guid[] CamerasTriggeredGuids { get; set; }
        [DataMember] public string Devices { get; set; }
        [DataMember] public AdditionalDataValue[] AdditionalData { get; set; }
    }

    [DataContract]
    public class SearchResult
    {
        [DataMember] public DateTime OldestEventTimeUtc { get; set; }
        [DataMember] public SearchResultRow[] SearchResultList { get; set; }
    }

    [DataContract]
    public enum LogbookSearchFaultCode
    {
        /// <summary>
        /// Success is 0, so a fault whose code was never set reads as Success.
        /// </summary>
        [EnumMember] Success = 0,
        [EnumMember] NoResult,
        [EnumMember] RejectedTimeRange,
        [EnumMember] RejectedSearchPattern,
        [EnumMember] FileAccessDenied,
        [EnumMember] TaskQueueFull,
        [EnumMember] Running,
        [EnumMember] InsufficientRights,
    }

    [DataContract]
    public class LogbookSearchFault
    {
        [DataMember] public string Message { get; set; }
        [DataMember] public LogbookSearchFaultCode FaultCode { get; set; }
    }
}
