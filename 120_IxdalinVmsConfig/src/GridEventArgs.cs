/*
 * Event argument types for grid handlers. They carry a cancellable cell update that can also
 * return a Result, a camera id with dome flag and protocol, a camera rename, and a camera lookup
 * by logical number.
 */
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using Infragistics.Win.UltraWinDataSource;
using System;

namespace Ixdalin.Vms.Config
{
    internal class GridBeforeCellUpdateEventArgs : GridCellEventArgs
    {
        /// <summary>
        /// Key, value and row go to GridCellEventArgs. cancel only sets the initial Cancel, which
        /// handlers can change through its setter.
        /// </summary>
        public GridBeforeCellUpdateEventArgs(string key, object value, UltraDataRow row, bool cancel)
            : base(key, value, row)
        {
            this.Cancel = cancel;
        }

        public bool Cancel { get; set; }

        public object Result { get; set; }
    }

    internal class GridIxdalinAuxCommandsArgs : EventArgs
    {
        /// <summary>
        /// Values are stored as given, with no check on the id or protocol.
        /// </summary>
        public GridIxdalinAuxCommandsArgs(Guid cameraDataObjectId, bool isDome, string domeProtocol)
        {
            this.CameraDataObjectId = cameraDataObjectId;
            this.IsDome = isDome;
            this.DomeProtocol = domeProtocol;
        }

        public Guid CameraDataObjectId { get; set; }

        public bool IsDome { get; set; }

        public string DomeProtocol { get; set; }
    }

    internal class GridCameraArgs : EventArgs
    {
        public GridCameraArgs(Guid cameraDataObjectId, string newName)
        {
            this.CameraDataObjectId = cameraDataObjectId;
            this.NewName = newName;
        }

        public Guid CameraDataObjectId { get; set; }

        public string NewName { get; set; }
    }

    internal class GridFindCameraArgs : EventArgs
    {
        public GridFindCameraArgs(CameraData camera, int logicalNumber)
        {
            this.LogicalNumber = logicalNumber;
            this.Camera = camera;
            // Null is already the default. If FoundCamera is still null after the event is raised,
            // no handler set a match.
            this.FoundCamera = null;
        }

        public int LogicalNumber { get; set; }

        public CameraData Camera { get; set; }

        public CameraData FoundCamera { get; set; }
    }
}
