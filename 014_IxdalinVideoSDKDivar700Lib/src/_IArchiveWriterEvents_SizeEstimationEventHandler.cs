/*
 * .NET delegate for _IArchiveWriterEvents.SizeEstimation, receiving the writer and an unsigned
 * 64-bit size.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [ComVisible(false)]
    public delegate void _IArchiveWriterEvents_SizeEstimationEventHandler([In, MarshalAs(UnmanagedType.Interface)] CArchiveWriter pEventSource, [In] ulong estimatedSize);
}
