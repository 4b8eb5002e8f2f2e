/*
 * .NET delegate matching _IMediaDatabaseEvents.Progress, including its VideoSdkHresultEnum status,
 * hidden from COM.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [ComVisible(false)]
    public delegate void _IMediaDatabaseEvents_ProgressEventHandler([In] int TransactionID, [In] int ProgressPercent, [In] VideoSdkHresultEnum Status);
}
