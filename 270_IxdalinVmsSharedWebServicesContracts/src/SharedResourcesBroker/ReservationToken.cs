namespace Ixdalin.Vms.Shared.WebServices.Contracts.SharedResourcesBroker
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Names one reservation. Tokens compare by value, so a token that travelled to the client and
    /// back equals the one the broker issued. <see cref="EmptyToken"/> stands for "no reservation yet".
    /// </summary>
    [DataContract]
    public sealed class ReservationToken
    {
        public static readonly ReservationToken EmptyToken = new ReservationToken(Guid.Empty);

        public ReservationToken(Guid id)
        {
            Id = id;
        }

        [DataMember]
        public Guid Id { get; private set; }

        public override bool Equals(object obj)
        {
            return obj is ReservationToken other && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return Id.ToString();
        }
    }
}
