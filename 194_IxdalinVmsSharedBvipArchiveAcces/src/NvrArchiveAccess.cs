/*
 * Gets a camera's archive from the playback manager passed in, which covers NVR recordings. Each
 * request connects the manager's connection module, then looks up the archive by the camera's ID.
 * The result is reported at once through the base class success or failure events. A null lookup
 * result gives a CameraNotFound failure.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Shared.PlaybackMgr.InternalInterfaces;
using Ixdalin.Vms.Shared.PlaybackMgr.Services;
using interop.dbserver;
using log4net;

namespace Ixdalin.Vms.Shared.BvipArchiveAccess.Imp
{
    internal class NvrArchiveAccess : ArchiveAccessBase
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof (NvrArchiveAccess));
        private readonly string cameraName;
        /// <summary>
        /// Used through two interfaces: cast to IPlaybackMgrFactory for the connection module, and
        /// used directly for the archive lookup.
        /// </summary>
        private IPlaybackMgrFactoryExt PlaybackMgr { get; set; }

        public NvrArchiveAccess(ICamera camera, IRecorder recorder, string cameraName, IPlaybackMgrFactoryExt playbackMgr)
            : base(camera, recorder)
        {
            PlaybackMgr = playbackMgr;
            this.cameraName = cameraName;
        }

        protected override void BeginRequestArchiveInternal(bool synchroneMode)
        {
            SetOperationMode(synchroneMode);
            ((IPlaybackMgrFactory)PlaybackMgr).ConnectionModule.Connect();
            // The lookup runs after Connect. A null result means the playback manager does not
            // know this camera.
            var camera = PlaybackMgr.GetDibosArchive(Camera.ID);
            if (camera != null)
            {
                logger.DebugFormat("adding camera {0} from PlaybackMgr to export.", cameraName);
                // The explicit cast throws InvalidCastException if the returned object is not an
                // IArchive.
                FireArchiveRequestSucceeded(this, new ArchiveRequestSucceededEventArgs((IArchive)camera));
            }
            else
            {
                logger.DebugFormat("could not retrieve camera {0} from PlaybackMgr", cameraName);
                FireArchiveRequestFailed(this, new ArchiveRequestFailedEventArgs(AccessFailedReason.CameraNotFound, "No NVR records this camera (unknown to PlaybackMgr)."));
            }
        }
    }
}
