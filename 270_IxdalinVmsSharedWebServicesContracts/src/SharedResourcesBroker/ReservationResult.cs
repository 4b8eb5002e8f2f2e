namespace Ixdalin.Vms.Shared.WebServices.Contracts.SharedResourcesBroker
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Answer to a reservation request: the outcome, the token of the reservation and the resource
    /// it is for. When another user holds the resource, OwnerName names that user.
    /// </summary>
    [DataContract]
    public class ReservationResult
    {
        [DataMember]
        public ReservationResultType ResultType { get; set; }

        [DataMember]
        public ReservationToken ReservationToken { get; set; }

        [DataMember]
        public Guid Resource { get; set; }

        [DataMember]
        public string OwnerName { get; set; }

        public override string ToString()
        {
            return string.Format("{0} (resource {1}, token {2}, owner {3})", ResultType, Resource, ReservationToken, OwnerName);
        }
    }

    [DataContract]
    public enum ReservationResultType
    {
        /// <summary>The resource is now reserved for the caller.</summary>
        [EnumMember] Reserved = 0,

        /// <summary>The caller already held the reservation and it was renewed.</summary>
        [EnumMember] OwnerRenewed,

        /// <summary>Another owner holds the resource (named in OwnerName).</summary>
        [EnumMember] Denied,
    }
}
