/*
 * Request and reply contracts for finding out who holds a credential on an access control device;
 * GetCredentialHolders takes an array of these queries and returns an array of results.
 */
namespace Ixdalin.Vms.Shared.WebServices.Contracts
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Asks an access control device for the holder of a credential.
    /// </summary>
    [DataContract]
    public class CredentialHolderQueryParameters
    {
        [DataMember] public Guid AcsDeviceGuid { get; set; }
        [DataMember] public string CredentialId { get; set; }
        [DataMember] public bool IsPhotoRequested { get; set; }
    }

    [DataContract]
    public enum CredentialHolderResultCode
    {
        [EnumMember] Successful = 0,
        [EnumMember] ErrorCredentialHolderNotFound,
        [EnumMember] ErrorDeviceUnavailable,
    }

    [DataContract]
    public class CredentialHolderResult
    {
        /// <summary>
        /// The device and credential are echoed back, so each result can be matched to the query it
        /// answers.
        /// </summary>
        [DataMember] public Guid AcsDeviceGuid { get; set; }
        [DataMember] public string CredentialId { get; set; }
        [DataMember] public string FirstName { get; set; }
        [DataMember] public string LastName { get; set; }
        [DataMember] public byte[] Photo { get; set; }
        [DataMember] public Dictionary<string, string> Properties { get; set; }
        /// <summary>
        /// Successful is 0, so a result whose code is missing on the wire reads as Successful.
        /// </summary>
        [DataMember] public CredentialHolderResultCode ResultCode { get; set; }
    }
}
