/*
 * Wraps a native MPEG exporter pointer and gives it managed callbacks. The callbacks convert UTC
 * file times to the export time zone as OLE Automation dates, report progress as a DateTime, and
 * pass picture records to an optional authenticity checker. The constructor copies the progress
 * handler, time zone and checker from the export data, then creates the native exporter from that
 * same data. Either disposal path closes the exporter and frees the callback GC handles, but only
 * the explicit path checks the disposed flag.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using DateTime = System.DateTime;
using TimeZoneInfo = System.TimeZoneInfo;

namespace Ixdalin.Vms.Shared.Export.Mpeg.ManagedExporter;

public partial class MpegExporterManaged: IDisposable
{
	/// <summary>
	/// 1048576 is 1024 × 1024 bytes.
	/// </summary>
	private static ulong bytesInMegabyte = 1048576uL;

	private ProgressEvent progressEvent;

	private TimeZoneInfo timeZone;

	private AuthenticityChecker authenticityChecker;

	private AuthenticityCheckerUnmanaged authenticityCheckerUnmanaged;

	private GCHandle authenticityCheckerGcHandle;
	
	private TimeConverter timeConverterUnmanaged;

	private GCHandle timeConverterGcHandle;

	private ProgressCallbackDelegate progressCallbackUnmanaged;

	private GCHandle progressCallbackGcHandle;

	private unsafe IMpegExporter* mpegExporter;

	private bool disposed;

	public unsafe MpegExporterManaged(ExportData exportData)
	{
		progressEvent = exportData.ProgressEvent;
		timeZone = exportData.TimeZone;
		authenticityChecker = exportData.AuthenticityChecker;
		mpegExporter = CreateExporter(exportData);
		disposed = false;
	}

	private unsafe void DisposeManagedResources()
	{
		// Only the first call releases native resources; later calls do nothing.
		if (!disposed)
		{
			disposed = true;
			ReleaseNativeResources();
		}
	}

	private unsafe void ReleaseNativeResources()
	{
		// A null pointer skips the close, but the callback handles are still freed.
		if (mpegExporter != null)
		{
			mpegExporter_Close(mpegExporter);
		}
		progressCallbackUnmanaged = null;
		progressCallbackGcHandle.Free();
		timeConverterUnmanaged = null;
		timeConverterGcHandle.Free();
		// The checker's handle is freed only when a checker was supplied.
		if (authenticityChecker != null)
		{
			authenticityChecker = null;
			authenticityCheckerUnmanaged = null;
			authenticityCheckerGcHandle.Free();
		}
	}

	private unsafe void CheckAuthenticityCallback(IUnknown* pictureRecordEx)
	{
		if (authenticityChecker != null)
		{
			IntPtr pictureRecordPtr = new IntPtr(pictureRecordEx);
			// Gets a managed object for the COM pointer so the managed checker can receive it.
			object pictureRecord = Marshal.GetObjectForIUnknown(pictureRecordPtr);
			authenticityChecker(pictureRecord);
		}
	}

	private double ConvertTimeFromUtcCallback(ulong fileTimeUtc)
	{
		// The file time (100-ns ticks since 1601 UTC) becomes a UTC DateTime, is shifted into
		// timeZone, then is expressed as OLE Automation days since 30 Dec 1899.
		return TimeZoneInfo.ConvertTimeFromUtc(DateTime.FromFileTimeUtc((long)fileTimeUtc), timeZone).ToOADate();
	}

	private void ReportProgressCallback(ulong lastExportedTimeUtc)
	{
		DateTime d = DateTime.FromFileTimeUtc((long)lastExportedTimeUtc);
		progressEvent(d);
	}

	private static ExportFormat Managed2Native(ExportType exportType)
	{
		// Only elementary stream and MPEG program stream map to a native format; any other type
		// throws.
		ExportFormat result = exportType switch
		{
			ExportType.EXT_ES => ExportFormat.Format_Es, 
			ExportType.EXT_MPEG => ExportFormat.Format_Ps,
			_ => throw new InvalidOperationException(string.Format("The '{0}' ExportFormat is not supported by the Mpeg native exporter.", exportType.ToString())),
		};
		return result;
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		// The true path goes through the disposed guard; the false path releases directly without
		// it.
		if (disposing)
		{
			DisposeManagedResources();
			return;
		}
		ReleaseNativeResources();
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		// Finalization is suppressed because native resources are already released.
		GC.SuppressFinalize(this);
	}

	public unsafe delegate void AuthenticityCheckerUnmanaged(IUnknown* @object);

	public delegate void ProgressCallbackDelegate(ulong lastExportedTimeUtc);

	public unsafe delegate std.TimeValue* TimeConverter(std.TimeValue* result, ulong dateTimeUtc);
}
