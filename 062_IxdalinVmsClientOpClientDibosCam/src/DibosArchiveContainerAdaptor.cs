/*
 * Adapts an archive and its archive info, together with the owning camera, to both the
 * IArchiveContainer and ArchiveInfo interfaces. It keeps the references given at construction and
 * returns them unchanged, while the camera and server ids are read from the camera on each access.
 */
using Ixdalin.Cctv.DeviceApi;
using interop.dbserver;
using System;

namespace Ixdalin.Vms.Client.OpClient.Dibos.CameoContent
{
    public class DibosArchiveContainerAdaptor : IArchiveContainer.IArchiveContainer, Ixdalin.Vms.Dvs.Api.ArchiveInfo
    {
        private readonly ICamera camera;
        private readonly IArchive archive;
        private readonly IArchiveInfo archiveInfo;

        /// <summary>
        /// DibosArchiveCameoContentStream.IArchiveAdaptor creates one of these per read; no
        /// argument is checked here.
        /// </summary>
        internal DibosArchiveContainerAdaptor(ICamera camera, IArchive archive, IArchiveInfo archiveInfo)
        {
            this.camera = camera;
            this.archive = archive;
            this.archiveInfo = archiveInfo;
        }

        #region IArchiveContainer Members

        public interop.dbserver.IArchiveInfo IArchiveInfo
        {
            get
            {
                return archiveInfo;
            }
        }

        public interop.dbserver.IArchive IArchive
        {
            get
            {
                return archive;
            }
        }
        #endregion

        #region ArchiveInfo Members

        public Guid CameraId
        {
            get
            {
                // Reads through the Camera property, which returns the same stored camera.
                return Camera.ID;
            }
        }

        public Guid ServerId
        {
            get
            {
                // Taken from the camera's InstanceId on each access.
                return camera.InstanceId.ServerId;
            }
        }
        #endregion

        public ICamera Camera
        {
            get
            {
                return camera;
            }
        }
    } // End class Definition <DibosArchiveContainerAdaptor>
} // End namespace Definition
