using System;
using System.Runtime.InteropServices;

namespace Ixdalin.Vms.Core.DibosManager
{
    /// <summary>
    /// The archive of one DiBos camera as the archive viewer gives it: the archive and its info. Dispose
    /// releases both COM objects.
    /// </summary>
    public class ArchiveItem : IDisposable
    {
        public ArchiveItem(interop.dbserver.IArchive archive, interop.dbserver.IArchiveInfo archiveInfo)
        {
            IArchive = archive;
            IArchiveInfo = archiveInfo;
        }

        public interop.dbserver.IArchive IArchive { get; private set; }

        public interop.dbserver.IArchiveInfo IArchiveInfo { get; private set; }

        public string CameraName
        {
            get { return IArchiveInfo != null ? IArchiveInfo.Name : null; }
        }

        public void Dispose()
        {
            Release(IArchive);
            Release(IArchiveInfo);
            IArchive = null;
            IArchiveInfo = null;
        }

        private static void Release(object comObject)
        {
            if (comObject != null && Marshal.IsComObject(comObject))
            {
                while (Marshal.ReleaseComObject(comObject) > 0) { }
            }
        }
    }
}
