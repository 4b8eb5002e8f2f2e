/*
 * Data contracts for searching the additional data recorded with events. A caller sends a
 * SearchParameter and gets back a SearchResult. Its SearchState and Progress tell how far the
 * search has got, and each of its rows pairs a camera and recorder with one AdditionalDataRecord.
 * Every type is opt-in for DataContractSerializer, so a new property travels only with
 * [DataMember] and a new enum member only with [EnumMember].
 */
namespace Ixdalin.Vms.Shared.WebServices.Contracts.AdditionalDataSearch
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public enum SearchState
    {
        /// <summary>
        /// Start is 0 and each later member counts up by one, so inserting a member renumbers the
        /// ones after it; the serializer writes member names, so renaming one changes the wire
        /// form.
        /// </summary>
        [EnumMember] Start = 0,
        [EnumMember] InProgress,
        [EnumMember] Completed,
        [EnumMember] Cancelled,
        [EnumMember] Error,
    }

    [DataContract]
    public enum Recorder
    {
        [EnumMember] Primary = 0,
        [EnumMember] Secondary,
    }

    /// <summary>
    /// An attribute of additional data that must have the given value.
    /// </summary>
    [DataContract]
    public class AttributeCondition
    {
        [DataMember] public string AttributeId { get; set; }
        [DataMember] public string AttributeValue { get; set; }
    }

    [DataContract]
    public class AttributeInfo
    {
        [DataMember] public string AttributeId { get; set; }
        [DataMember] public string AttributeValue { get; set; }
    }

    /// <summary>
    /// A search over cameras and an optional time span; an open bound searches all of that side.
    /// </summary>
    [DataContract]
    public class SearchParameter
    {
        /// <summary>
        /// Caps how many SearchResultRow entries a single result may carry.
        /// </summary>
        [DataMember] public int MaxSearchResultRowsPerCall { get; set; }
        [DataMember] public DateTime? StartTimeUtc { get; set; }
        [DataMember] public DateTime? EndTimeUtc { get; set; }
        [DataMember] public Guid[] Cameras { get; set; }
        [DataMember] public AttributeCondition[] AttributeFilter { get; set; }
    }

    [DataContract]
    public class AdditionalDataRecord
    {
        [DataMember] public DateTime RecordingTimeUtc { get; set; }
        [DataMember] public Guid EventId { get; set; }
        [DataMember] public string EventTypeId { get; set; }
        [DataMember] public string EventName { get; set; }
        [DataMember] public Guid DeviceId { get; set; }
        [DataMember] public string DeviceName { get; set; }
        /// <summary>
        /// Both times are nullable, so a record may carry no pre-alarm or post-alarm time at all.
        /// </summary>
        [DataMember] public int? PreAlarmTime { get; set; }
        [DataMember] public int? PostAlarmTime { get; set; }
        [DataMember] public AttributeInfo[] AdditionalData { get; set; }
    }

    [DataContract]
    public class SearchResultRow
    {
        [DataMember] public Guid Camera { get; set; }
        /// <summary>
        /// This is a string, not the Recorder enum, so the serializer never checks its text against
        /// Recorder's members.
        /// </summary>
        [DataMember] public string RecorderEnum { get; set; }
        [DataMember] public int TrackId { get; set; }
        [DataMember] public AdditionalDataRecord Record { get; set; }
    }

    [DataContract]
    public class SearchResult
    {
        [DataMember] public SearchState SearchState { get; set; }
        [DataMember] public double Progress { get; set; }
        [DataMember] public SearchResultRow[] SearchResultList { get; set; }
    }
}
