namespace Ixdalin.Vms.Shared.WebServices.Contracts.Shared
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Whether the configuration lets a mobile video service at a given address use the server.
    /// </summary>
    [DataContract]
    public enum MvsConfigurationCheckResult
    {
        [EnumMember] Unknown = 0,
        [EnumMember] Success,
        [EnumMember] MvsInMaintenanceMode,
        [EnumMember] MvsDisabled,
        [EnumMember] Error,
    }
}
