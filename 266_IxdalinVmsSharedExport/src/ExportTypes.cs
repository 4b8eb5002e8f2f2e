/*
 * Plain data types for requesting an export of recorded video, tracking its progress and reporting
 * its result, together with the enums and the exception those exchanges use. Only ExportResult
 * derives a value; every other type just carries what the caller sets.
 */
using System;
using Ixdalin.Cctv.DeviceApi;

namespace Ixdalin.Vms.Shared.Export
{
    /// <summary>
    /// Native is the zero value, so an unset ExportType means Native.
    /// </summary>
    public enum ExportType
    {
        Native = 0,
        Mov,
    }

    /// <summary>
    /// None is the only value, so every DriveHandling is None.
    /// </summary>
    public enum DriveHandling
    {
        None = 0,
    }

    /// <summary>
    /// Running is the zero value, so a newly created ExportStateInfo or ExportResult reports
    /// Running until State is set.
    /// </summary>
    public enum ExportState
    {
        Running = 0,
        Finished,
        Failed,
        Cancelled,
    }

    public enum ArchiveExporterErrorType
    {
        General = 0,
        ExportFailed,
    }

    /// <summary>
    /// The user an export is made for.
    /// </summary>
    [Serializable]
    public class AuthorizationContext
    {
        public string UserName { get; set; }

        /// <summary>
        /// Guid.Empty when unset, the same value ExportResult.UserGroupId gives for a missing
        /// context.
        /// </summary>
        public Guid UserGroupId { get; set; }
    }

    /// <summary>
    /// A time range in UTC.
    /// </summary>
    [Serializable]
    public class DateTimeRangeUtc
    {
        public DateTime StartTimeUtc { get; set; }

        public DateTime EndTimeUtc { get; set; }
    }

    /// <summary>
    /// A camera and the time ranges of its recordings to export.
    /// </summary>
    public class ExportCameraAndRanges
    {
        public IDeviceDataObject Camera { get; set; }

        public DateTimeRangeUtc[] Ranges { get; set; }
    }

    public class ExportParameters
    {
        public AuthorizationContext AuthContext { get; set; }
        public ExportType ExportType { get; set; }
        public string TargetDirectory { get; set; }
        public string Name { get; set; }
        public ExportCameraAndRanges[] CamerasAndRanges { get; set; }
        public bool IncludePlayer { get; set; }
        public DriveHandling DriveHandling { get; set; }
        public string Comment { get; set; }
        public string Password { get; set; }
        public bool ZipArchive { get; set; }
        public bool ExcludeAudio { get; set; }
        public uint SplitSizeMb { get; set; }
    }

    public class ExportStateInfo
    {
        public Guid ExportId { get; set; }
        public ExportState State { get; set; }
        public double Progress { get; set; }
    }

    public class ExportResult
    {
        public Guid ExportId { get; set; }
        public string Name { get; set; }
        public string TargetDirectory { get; set; }
        public ExportType ExportType { get; set; }
        public ExportState State { get; set; }
        public DateTime InitiatedUtc { get; set; }
        public AuthorizationContext AuthContext { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// The user group the export was made for.
        /// </summary>
        public Guid UserGroupId
        {
            // A missing AuthContext gives Guid.Empty instead of a NullReferenceException, so any
            // result can be grouped or filtered by user group.
            get { return AuthContext == null ? Guid.Empty : AuthContext.UserGroupId; }
        }
    }

    public class DriveDescription
    {
        public string Name { get; set; }
        public long TotalSize { get; set; }
        /// <summary>
        /// Both are long, so sizes beyond the range of Int32 fit.
        /// </summary>
        public long FreeSpace { get; set; }
    }

    /// <summary>
    /// An export could not be made; the error type tells why.
    /// </summary>
    [Serializable]
    public class ArchiveExporterException : Exception
    {
        /// <summary>
        /// The error type travels with the exception, so a catch block can tell a general failure
        /// from a failed export without parsing the message.
        /// </summary>
        public ArchiveExporterException(string message, ArchiveExporterErrorType archiveExporterErrorType)
            : base(message)
        {
            ArchiveExporterErrorType = archiveExporterErrorType;
        }

        /// <summary>
        /// The private setter means the value is fixed by the constructor and read-only everywhere
        /// else.
        /// </summary>
        public ArchiveExporterErrorType ArchiveExporterErrorType { get; private set; }
    }
}
