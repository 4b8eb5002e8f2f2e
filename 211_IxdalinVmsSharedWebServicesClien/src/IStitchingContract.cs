// ReSharper disable once CheckNamespace
namespace Ixdalin.Vms.Shared.WebServices.ClientContracts.Stitching
{
    using System.ServiceModel;

    /// <summary>
    /// Synchronous contract of the video stitcher service; IStitchingContractAsync maps its
    /// operations onto the same actions.
    /// </summary>
    [ServiceContract(ConfigurationName = "Ixdalin.Vms.Shared.WebServices.ClientContracts.Stitching.IStitchingContract",
                     ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign)]
    public interface IStitchingContract
    {
        /// <summary>
        /// The Action and ReplyAction strings must match the service's exactly. This returns the
        /// service's version as a System.Version.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/IStitchingContract/GetVersion", ReplyAction = "http://tempuri.org/IStitchingContract/GetVersionResponse")]
        System.Version GetVersion();

        /// <summary>
        /// The session identifier comes back as raw bytes.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/IStitchingContract/GetSessionId", ReplyAction = "http://tempuri.org/IStitchingContract/GetSessionIdResponse")]
        byte[] GetSessionId();

        /// <summary>
        /// Returns nothing but is still request-reply: without IsOneWay, the caller waits for the
        /// service's response and receives any fault.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/IStitchingContract/SetChannels", ReplyAction = "http://tempuri.org/IStitchingContract/SetChannelsResponse")]
        void SetChannels(string key, int maxCountStitchingChannels, int maxCountAugmentedRealityChannels);

        /// <summary>
        /// Returns the service's licensing state as a LicensingResult.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/IStitchingContract/GetLicenseStatus", ReplyAction = "http://tempuri.org/IStitchingContract/GetLicenseStatusResponse")]
        LicensingResult GetLicenseStatus();
    }
}
