/*
 * Data contract that describes one camera to a monitor group's decoder. It carries the Guids of
 * the camera, encoder and server, the video address, protocol and input, and a separate set of
 * audio fields.
 */
using System;
using System.Runtime.Serialization;

namespace Ixdalin.Vms.Shared.WebServices.Contracts.DecoderManagement
{
    /// <summary>A camera as a monitor group shows it: its ids, how a decoder reaches its video and audio, and the
    /// user role that may see it.</summary>
    [DataContract]
    public class MonitorGroupCamera
    {
        [DataMember] public Guid Id { get; set; }
        [DataMember] public Guid EncoderId { get; set; }
        [DataMember] public Guid ServerId { get; set; }
        [DataMember] public string DisplayName { get; set; }
        [DataMember] public string NetworkAddress { get; set; }
        [DataMember] public string Protocol { get; set; }
        [DataMember] public string Password { get; set; }
        [DataMember] public string UserRoleName { get; set; }
        [DataMember] public string UserRolePassword { get; set; }
        [DataMember] public int CameraType { get; set; }
        /// <summary>
        /// A byte, so input numbers range from 0 to 255; AudioInputNumber has the same range.
        /// </summary>
        [DataMember] public byte VideoInputNumber { get; set; }
        [DataMember] public int StreamNumber { get; set; }
        [DataMember] public int VcsVideoOperationMode { get; set; }
        [DataMember] public int LogicalCameraNumber { get; set; }
        [DataMember] public bool RequiresTrunkline { get; set; }
        [DataMember] public bool IsProxy { get; set; }
        /// <summary>
        /// Audio has its own address, protocol and password, so it can come from a different source
        /// than the video.
        /// </summary>
        [DataMember] public bool AudioPermitted { get; set; }
        [DataMember] public string AudioNetworkAddress { get; set; }
        [DataMember] public string AudioProtocol { get; set; }
        [DataMember] public string AudioPassword { get; set; }
        [DataMember] public byte AudioInputNumber { get; set; }
        /// <summary>
        /// A plain string, not parsed as a Uri here.
        /// </summary>
        [DataMember] public string SnapshotImageUrl { get; set; }
    }
}
