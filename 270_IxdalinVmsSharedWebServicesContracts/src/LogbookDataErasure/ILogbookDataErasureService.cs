namespace Ixdalin.Vms.Shared.WebServices.Contracts.LogbookDataErasure
{
    using System.Runtime.Serialization;
    using System.ServiceModel;

    /// <summary>
    /// State of the server's job that erases the removable data of logbook entries.
    /// </summary>
    [DataContract]
    public enum DataErasureJobState
    {
        [EnumMember] Unknown = 0,
        [EnumMember] NotStarted,
        [EnumMember] Started,
        [EnumMember] Cancelled,
        [EnumMember] Finished,
    }

    /// <summary>
    /// Erases the removable (additional) data of logbook entries: one job per session, started and then polled.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface ILogbookDataErasureService
    {
        [OperationContract]
        void StartErasureOfAdditionalDataValues(long[] logbookItemIds);

        [OperationContract]
        DataErasureJobState GetDataErasureJobState();

        /// <summary>
        /// The text that stands in place of erased data.
        /// </summary>
        [OperationContract]
        string GetDataErasedTag();
    }
}
