using Ixdalin.Vms.Config.UserAccessManagement.DataTransferObjectLayer;

namespace Ixdalin.Vms.Config.UserAccessManagement.CameraPermissions
{
    /// <summary>
    /// A camera of the logical tree with the group's permissions on it: access to its node and the camera
    /// directive's (or the group's default) permissions.
    /// </summary>
    internal class CameraPermissionsModelRow
    {
        private readonly ObjectRepository.Packages.UserManagement.ICameraPermission permission;

        internal CameraPermissionsModelRow(UserGroupDto userGroup, LogicalTreeNodeDto logicalTreeNode, CameraDto camera, CameraDirectiveDto cameraDirective, ICameraPermissionsModel model)
        {
            permission = cameraDirective.Permission;
            CameraName = camera.DisplayName;
            LocationName = logicalTreeNode.Parent.DisplayName;
            Access = userGroup.HasAuthorization(logicalTreeNode);
        }

        public string CameraName { get; private set; }

        public string LocationName { get; private set; }

        public bool Access { get; private set; }

        public bool Live => permission.Live;

        public bool LiveAudio => permission.LiveAudio;

        public bool ManualAlarmRecording => permission.ManualRecording;

        public bool Playback => permission.Playback;

        public bool PlaybackAudio => permission.PlaybackAudio;

        public bool Metadata => permission.MetaData;

        public bool Export => permission.Export;

        public bool Ptz => permission.PTZ;

        /// <summary>A ROI camera's region is steered with the PTZ permission (one permission for both).</summary>
        public bool Roi => permission.PTZ;

        public bool PtzAux => permission.PTZAux;

        public bool PtzPresets => permission.PTZPresets;

        public bool ReferenceImage => permission.ReferenceImage;
    }
}
