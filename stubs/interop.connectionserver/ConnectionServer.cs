// Stand-in for interop.connectionserver, the COM interop assembly of the DiBos connection server (version query).
// Only the members the callers use; the GUIDs are the stand-in's own.
using System;
using System.Runtime.InteropServices;

namespace interop.connectionserver
{
    [Guid("37B56A77-EFDA-492B-BFE2-41E0A85DF7AE")]
    public interface IVersionInfo
    {
        int MajorPart { get; }
        int MinorPart { get; }
        int BuildPart { get; }
        int SubminorPart { get; }
    }

    [Guid("456CAE96-D22E-473F-BE00-529665C17974")]
    public interface IVersionMgr
    {
        IVersionInfo VersionInfo { get; }
    }

    /// <summary>Stand-in version manager: answers the version it was given.</summary>
    public class VersionMgrClass : IVersionMgr, IVersionInfo
    {
        private readonly Version version;

        public VersionMgrClass(Version version)
        {
            this.version = version;
        }

        public IVersionInfo VersionInfo { get { return version == null ? null : this; } }
        public int MajorPart { get { return version.Major; } }
        public int MinorPart { get { return version.Minor; } }
        public int BuildPart { get { return Math.Max(version.Build, 0); } }
        public int SubminorPart { get { return Math.Max(version.Revision, 0); } }
    }
}
