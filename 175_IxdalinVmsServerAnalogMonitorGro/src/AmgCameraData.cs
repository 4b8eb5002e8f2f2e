/*
 * Wraps one monitor-group camera record for a given user and exposes its fields, returning
 * Guid.Empty, zero, false, an empty string or null when no record is held. Callers can therefore
 * read any property without checking the record for null. AudioPermitted is the only field written
 * back into the record, while OsdText belongs to the wrapper itself.
 */
using System;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Shared.AnalogMonitor.Services;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using Ixdalin.Vms.Shared.WebServices.Contracts.DecoderManagement;

namespace Ixdalin.Vms.Server.AnalogMonitorGroup
{
    public class AmgCameraData
    {
        /// <summary>
        /// May be null; every accessor below falls back to a default instead of dereferencing it.
        /// </summary>
        private readonly MonitorGroupCamera camera;

        public AmgCameraData(MonitorGroupCamera camera, Guid userId)
        {
            this.camera = camera;

            UserId = userId;
            OsdText = string.Empty;
        }

        public Guid Id => camera?.Id ?? Guid.Empty;

        public Guid EncoderId => camera?.EncoderId ?? Guid.Empty;

        public Guid ServerId => camera?.ServerId ?? Guid.Empty;

        public string DisplayName => camera?.DisplayName;

        public string NetworkAddress => camera?.NetworkAddress;

        public string Protocol => camera?.Protocol;

        public string Password => camera?.Password;

        public string UserRoleName => camera?.UserRoleName;

        public string UserRolePassword => camera?.UserRolePassword;

        /// <summary>
        /// The cast converts by underlying numeric value and gives null when no record is held.
        /// </summary>
        public CameraType? CameraType => (CameraType?)camera?.CameraType;

        public byte VideoInputNumber => camera?.VideoInputNumber ?? 0;

        public int StreamNumber => camera?.StreamNumber ?? 0;

        /// <summary>
        /// A missing record maps to the VcsVideoOperationMode member with value 0.
        /// </summary>
        public VcsVideoOperationMode VcsVideoOperationMode => (VcsVideoOperationMode)(camera?.VcsVideoOperationMode ?? 0);

        public int LogicalCameraNumber => camera?.LogicalCameraNumber ?? 0;

        public bool RequiresTrunkline => camera?.RequiresTrunkline ?? false;

        public bool IsProxy => camera?.IsProxy ?? false;

        public bool AudioPermitted
        {
            get => camera?.AudioPermitted ?? false;
            set
            {
                // Without a record the assignment is dropped, and the getter keeps returning
                // false.
                if (camera != null)
                {
                    camera.AudioPermitted = value;
                }
            }
        }

        public string AudioNetworkAddress => camera?.AudioNetworkAddress;

        public string AudioProtocol => camera?.AudioProtocol;

        public string AudioPassword => camera?.AudioPassword;

        public byte AudioInputNumber => camera?.AudioInputNumber ?? 0;

        /// <summary>
        /// Unlike the other string properties, this one yields an empty string rather than null
        /// when no record is held.
        /// </summary>
        public string SnapshotImageUrl => camera?.SnapshotImageUrl ?? string.Empty;

        internal Guid UserId { get; }

        /// <summary>
        /// Stored per wrapper, not per record, so two wrappers around the same camera can show
        /// different OSD texts.
        /// </summary>
        internal string OsdText { get; set; }

        public AmgCameraData Clone()
        {
            // The copy shares the same record, so an AudioPermitted change made through one is
            // seen by the other, but OsdText restarts as empty.
            return new AmgCameraData(camera, UserId);
        }

        internal void UpdateEncoderData(ICamera encoder, IMonitorGroupCameraProvider monitorGroupCameraProvider)
        {
            monitorGroupCameraProvider.InitEncoderData(encoder, camera);
        }
    }
}
