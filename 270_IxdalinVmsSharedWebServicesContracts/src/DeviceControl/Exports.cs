/*
 * Data contracts for camera exports in the device control service. A client fills an ExportSetting
 * and passes it to CameraExport or EstimateExportSize. The Guid that CameraExport returns is the
 * ExportId later found in ExportStateInfo and in the result types. ExportResult only adds the
 * password to SafeExportResult, so the two serialize the same members apart from it, and
 * DriveDescription is what GetAvailableDrives returns.
 */
namespace Ixdalin.Vms.Shared.WebServices.Contracts.DeviceControl
{
    using System;
    using System.Runtime.Serialization;
    using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

    [DataContract]
    public enum ExportTypeEx
    {
        [EnumMember] Native = 0,
        /// <summary>
        /// Mov takes the value 1 by implicit numbering. The data contract serializer writes enum
        /// members by name, so renaming a member changes the wire format, while reordering changes
        /// only the numeric values seen in code.
        /// </summary>
        [EnumMember] Mov,
    }

    [DataContract]
    public enum DriveHandlingEx
    {
        [EnumMember] None = 0,
    }

    [DataContract]
    public enum ExportStateEx
    {
        /// <summary>
        /// Running is 0, the default of the enum, so a state that is never set reads as Running.
        /// </summary>
        [EnumMember] Running = 0,
        [EnumMember] Finished,
        [EnumMember] Failed,
        [EnumMember] Cancelled,
    }

    /// <summary>
    /// What to export: the cameras, the time span, the format and the target.
    /// </summary>
    [DataContract]
    public class ExportSetting
    {
        [DataMember] public AuthorizationContext AuthContext { get; set; }
        [DataMember] public Guid[] CameraIds { get; set; }
        [DataMember] public DateTime StartUtc { get; set; }
        [DataMember] public DateTime EndUtc { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string TargetPath { get; set; }
        [DataMember] public ExportTypeEx ExportType { get; set; }
        [DataMember] public bool ZipArchive { get; set; }
        [DataMember] public bool IncludePlayer { get; set; }
        /// <summary>
        /// This value comes back through ExportResult.EncryptionPassword from the obsolete
        /// GetExportResults, whereas GetSafeExportResults returns SafeExportResult, which has no
        /// such member.
        /// </summary>
        [DataMember] public string EncryptionPassword { get; set; }
        [DataMember] public DriveHandlingEx DriveHandling { get; set; }
        [DataMember] public string Comment { get; set; }
        [DataMember] public bool ExcludeAudio { get; set; }
    }

    [DataContract]
    public class ExportStateInfo
    {
        [DataMember] public Guid ExportId { get; set; }
        [DataMember] public ExportStateEx State { get; set; }
        [DataMember] public double Progress { get; set; }
    }

    /// <summary>
    /// An export and its outcome, without its password.
    /// </summary>
    [DataContract]
    public class SafeExportResult
    {
        [DataMember] public Guid ExportId { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string TargetDirectory { get; set; }
        [DataMember] public ExportTypeEx ExportType { get; set; }
        [DataMember] public ExportStateEx State { get; set; }
        [DataMember] public DateTime InitiatedUtc { get; set; }
        [DataMember] public AuthorizationContext AuthorizationContext { get; set; }
    }

    /// <summary>
    /// An export and its outcome, with the password it was encrypted with.
    /// </summary>
    [DataContract]
    public class ExportResult : SafeExportResult
    {
        [DataMember] public string EncryptionPassword { get; set; }
    }

    [DataContract]
    public class DriveDescription
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public long TotalSize { get; set; }
        [DataMember] public long FreeSpace { get; set; }
    }
}
