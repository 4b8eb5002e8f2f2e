// Stand-in for interop.dbserver, the COM interop assembly of the DiBos database server (archives and drives).
// Only the members the callers use; the GUIDs are the stand-in's own. ArchiveViewerClass and DatabaseInfoClass
// answer with the archives and drives they were given.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using interop.commoninterfaceslib;

namespace interop.dbserver
{
    /// <summary>Timeline row kinds (bit flags of a timeline cell).</summary>
    [Flags]
    public enum enumTimeline
    {
        TIMELINE_TYPE_MOTION = 0x1,
        TIMELINE_TYPE_DI = 0x2,
        TIMELINE_TYPE_RELAIS = 0x4,
        TIMELINE_TYPE_CPC_EXTERN_TIMELINE = 0x8,
        TIMELINE_TYPE_CPC_UNDERTEMP_TIMELINE = 0x10,
        TIMELINE_TYPE_CPC_OVERTEMP_TIMELINE = 0x20,
        TIMELINE_TYPE_SYSTEM_EVENTS_TIMELINE = 0x40,
        TIMELINE_TYPE_VDP_DETECT_OVERLOAD_TIMELINE = 0x80,
    }

    [Guid("325EEA96-6BDC-48C2-BA72-11EA399E1652")]
    public interface IArchiveInfo
    {
        int CameraID { get; }
        string Name { get; }
    }

    [Guid("082C49AD-7B93-4F87-BD80-76B09D6D3875")]
    public interface IArchive
    {
    }

    [Guid("D161167F-AFF6-4CA2-86D8-98882311D5FB")]
    public interface IArchiveViewer2
    {
        /// <summary>[n, 4] array per archive: [i, 0] the IArchiveInfo GUID as string, [i, 1] the info, [i, 2] unused,
        /// [i, 3] the archive.</summary>
        void GetArchives(out object archives);
        void CheckConnection();
    }

    [Guid("E209834C-E86D-4113-BF03-9D4C67A99C87")]
    public interface IDatabaseInfo
    {
        /// <summary>An array of IDriveInfo.</summary>
        object GetDrives();
    }

    /// <summary>A camera's archive: its info and the recorded entries it was given.</summary>
    public class ArchiveClass : IArchive, IArchiveInfo
    {
        public ArchiveClass(int cameraId, string name)
        {
            CameraID = cameraId;
            Name = name;
        }

        public int CameraID { get; }
        public string Name { get; }
        public IList<KeyValuePair<DateTime, byte[]>> Recordings { get; } = new List<KeyValuePair<DateTime, byte[]>>();
    }

    public class ArchiveViewerClass : IArchiveViewer2
    {
        private readonly List<ArchiveClass> archives = new List<ArchiveClass>();

        public bool Reachable { get; set; } = true;

        public ArchiveClass AddArchive(int cameraId, string name)
        {
            var archive = new ArchiveClass(cameraId, name);
            lock (archives) archives.Add(archive);
            return archive;
        }

        public void GetArchives(out object archiveArray)
        {
            CheckConnection();
            lock (archives)
            {
                var array = new object[archives.Count, 4];
                for (int i = 0; i < archives.Count; i++)
                {
                    array[i, 0] = typeof(IArchiveInfo).GUID.ToString();
                    array[i, 1] = archives[i];
                    array[i, 3] = archives[i];
                }
                archiveArray = array;
            }
        }

        public void CheckConnection()
        {
            if (!Reachable) throw new COMException("The DiBos archive station does not answer.");
        }
    }

    public class DatabaseInfoClass : IDatabaseInfo
    {
        public IList<DriveInfoClass> Drives { get; } = new List<DriveInfoClass>();

        public object GetDrives()
        {
            lock (Drives)
            {
                var array = new object[Drives.Count];
                for (int i = 0; i < array.Length; i++) array[i] = Drives[i];
                return array;
            }
        }
    }
}
