/*
 * Gets a camera's archive from an export instead of a recorder. Only DiBosExportCameraDataObject
 * cameras are looked up, through the native export manager. The result is reported at once through
 * the base class success or failure events, before BeginRequestArchiveInternal returns. A camera
 * of another type and an export with no archive item both give the same CameraNotFound failure and
 * message.
 */
using log4net;
using Ixdalin.Vms.Client.OpClient.Export.Nvr.Export;
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages.Dibos;

namespace Ixdalin.Vms.Shared.BvipArchiveAccess.Imp
{
    internal class ExportArchiveAccess : ArchiveAccessBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof (NvrArchiveAccess));
        private readonly string cameraName;

        public ExportArchiveAccess(ICamera camera, IRecorder recorder, string cameraName)
            : base(camera, recorder)
        {
            this.cameraName = cameraName;
        }

        protected override void BeginRequestArchiveInternal(bool synchroneMode)
        {
            // The operation mode is set first so the events below are raised under the requested
            // mode.
            SetOperationMode(synchroneMode);
            var dataObject = Camera as DiBosExportCameraDataObject;
            if (dataObject != null)
            {
                // A null result means no export item exists for this camera object.
                var archiveItem = ExportMgr.Instance.NativeExportMgr.CreateArchiveItemByObject(dataObject);
                if (archiveItem != null)
                {
                    Logger.DebugFormat("adding camera {0} from PlaybackMgr to export.", cameraName);
                    // Success hands the export item's IArchive to the subscribers.
                    FireArchiveRequestSucceeded(this, new ArchiveRequestSucceededEventArgs(archiveItem.IArchive));
                }
                else
                {
                    Logger.DebugFormat("could not retrieve export for camera {0}", cameraName);
                    FireArchiveRequestFailed(this, new ArchiveRequestFailedEventArgs(AccessFailedReason.CameraNotFound, "No Export found for this camera!"));
                }
            }
            else
            {
                Logger.DebugFormat("could not retrieve export for camera {0}", cameraName);
                FireArchiveRequestFailed(this, new ArchiveRequestFailedEventArgs(AccessFailedReason.CameraNotFound, "No Export found for this camera!"));
            }
        }
    }
}
