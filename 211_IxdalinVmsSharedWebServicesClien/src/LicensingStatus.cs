// ReSharper disable once CheckNamespace
namespace Ixdalin.Vms.Shared.WebServices.ClientContracts.Stitching
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Name and Namespace must match the service's data contract, or the values will not
    /// deserialize.
    /// </summary>
    [DataContract(Name = "LicensingStatus", Namespace = "http://schemas.datacontract.org/2004/07/Ixdalin.Vms.VideoStitcher")]
    public enum LicensingStatus
    {
        /// <summary>
        /// Without a Value, each member travels by its name, so renaming one breaks the wire
        /// format.
        /// </summary>
        [EnumMember]
        NotLicensed,

        [EnumMember]
        Licensed,

        [EnumMember]
        LicenseFailure
    }
}
