using System;
using System.Runtime.InteropServices;

// The half of the mixed-mode wrapper that the first commit lacks: the export description, the native exporter it
// drives and the creation of that exporter with its callbacks. Under Mono the MpegExporter.dll calls go to the
// native stand-in (stubs/MpegExporter), mapped by Ixdalin.Vms.Shared.Export.Mpeg.ManagedExporter.dll.config.

/// <summary>The native exporter; only ever handled through a pointer.</summary>
public struct IMpegExporter
{
}

/// <summary>A COM object handed out by the native side (a picture record).</summary>
public struct IUnknown
{
}

namespace std
{
    /// <summary>A point in time as the native side reads it: an OLE Automation date in the chosen time zone.</summary>
    public struct TimeValue
    {
        public double Value;
    }
}

namespace Ixdalin.Vms.Shared.Export.Mpeg
{
    /// <summary>The kinds of export; the MPEG exporter writes elementary (EXT_ES) and program (EXT_MPEG) streams.</summary>
    public enum ExportType
    {
        EXT_ES,
        EXT_MPEG,
        Mov,
    }
}

namespace Ixdalin.Vms.Shared.Export.Mpeg.ManagedExporter
{
    /// <summary>Called with the recording time (UTC) the export has reached; the end time means it is complete.</summary>
    public delegate void ProgressEvent(DateTime lastExportedTimeUtc);

    /// <summary>Checks the authenticity of one exported picture record.</summary>
    public delegate void AuthenticityChecker(object pictureRecord);

    internal enum ExportFormat
    {
        Format_Es = 0,
        Format_Ps = 1,
    }

    /// <summary>What to export: the recorded stream between two times, where to, and whom to tell.</summary>
    public class ExportData
    {
        public ExportType ExportType { get; set; }
        public string SourceFileName { get; set; }
        public string FileName { get; set; }
        public DateTime StartTimeUtc { get; set; }
        public DateTime EndTimeUtc { get; set; }
        public ProgressEvent ProgressEvent { get; set; }
        public TimeZoneInfo TimeZone { get; set; }
        public AuthenticityChecker AuthenticityChecker { get; set; }
    }

    public partial class MpegExporterManaged
    {
        [DllImport("MpegExporter.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe IMpegExporter* mpegExporter_Create(ExportFormat format, string sourcePath, string targetPath,
            ulong startUtc, ulong endUtc, ProgressCallbackDelegate progress, out int error);

        [DllImport("MpegExporter.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe void mpegExporter_Close(IMpegExporter* exporter);

        /// <summary>
        /// Pins the callbacks for the native side's lifetime (freed in ReleaseNativeResources) and starts the export;
        /// throws when it cannot start.
        /// </summary>
        private unsafe IMpegExporter* CreateExporter(ExportData exportData)
        {
            ExportFormat format = Managed2Native(exportData.ExportType);
            progressCallbackUnmanaged = ReportProgressCallback;
            progressCallbackGcHandle = GCHandle.Alloc(progressCallbackUnmanaged);
            timeConverterUnmanaged = (result, dateTimeUtc) =>
            {
                result->Value = ConvertTimeFromUtcCallback(dateTimeUtc);
                return result;
            };
            timeConverterGcHandle = GCHandle.Alloc(timeConverterUnmanaged);
            if (authenticityChecker != null)
            {
                authenticityCheckerUnmanaged = CheckAuthenticityCallback;
                authenticityCheckerGcHandle = GCHandle.Alloc(authenticityCheckerUnmanaged);
            }

            IMpegExporter* exporter = mpegExporter_Create(format, exportData.SourceFileName, exportData.FileName,
                (ulong)exportData.StartTimeUtc.ToFileTimeUtc(), (ulong)exportData.EndTimeUtc.ToFileTimeUtc(), progressCallbackUnmanaged, out int error);
            if (exporter == null)
            {
                ReleaseNativeResources();
                throw new InvalidOperationException(string.Format("The Mpeg native exporter could not export '{0}' to '{1}' (error {2}).",
                    exportData.SourceFileName, exportData.FileName, error));
            }
            return exporter;
        }
    }
}
