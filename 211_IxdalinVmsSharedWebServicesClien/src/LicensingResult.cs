// ReSharper disable once CheckNamespace
namespace Ixdalin.Vms.Shared.WebServices.ClientContracts.Stitching
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Answer of GetLicenseStatus; name and namespace match the service's contract, like
    /// LicensingStatus, which it carries.
    /// </summary>
    [DataContract(Name = "LicensingResult", Namespace = "http://schemas.datacontract.org/2004/07/Ixdalin.Vms.VideoStitcher")]
    public class LicensingResult
    {
        [DataMember]
        public LicensingStatus Status { get; set; }
    }
}
