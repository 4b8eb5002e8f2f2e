// ReSharper disable once CheckNamespace
namespace Ixdalin.Vms.Shared.WebServices.ClientContracts.Stitching
{
    using System.ServiceModel;
    using System.Threading.Tasks;

    /// <summary>
    /// ConfigurationName reuses the synchronous contract's name, so client endpoint configuration
    /// written for IStitchingContract also applies here. EncryptAndSign requires every message to
    /// be signed and encrypted, so the binding must support message protection.
    /// </summary>
    [ServiceContract(ConfigurationName = "Ixdalin.Vms.Shared.WebServices.ClientContracts.Stitching.IStitchingContract",
                     ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign)]
    public interface IStitchingContractAsync : IStitchingContract
    {
        /// <summary>
        /// The Action and ReplyAction strings must match the service's operation names exactly, or
        /// the call will not reach GetVersion.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/IStitchingContract/GetVersion", ReplyAction = "http://tempuri.org/IStitchingContract/GetVersionResponse")]
        Task<System.Version> GetVersionAsync();

        [OperationContract(Action = "http://tempuri.org/IStitchingContract/GetSessionId", ReplyAction = "http://tempuri.org/IStitchingContract/GetSessionIdResponse")]
        Task<byte[]> GetSessionIdAsync();

        /// <summary>
        /// This operation is not one-way, so the task completes only when the reply arrives, and
        /// service faults surface on await.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/IStitchingContract/SetChannels", ReplyAction = "http://tempuri.org/IStitchingContract/SetChannelsResponse")]
        Task SetChannelsAsync(string key, int maxCountStitchingChannels, int maxCountAugmentedRealityChannels);

        [OperationContract(Action = "http://tempuri.org/IStitchingContract/GetLicenseStatus", ReplyAction = "http://tempuri.org/IStitchingContract/GetLicenseStatusResponse")]
        Task<LicensingResult> GetLicenseStatusAsync();
    }
}
