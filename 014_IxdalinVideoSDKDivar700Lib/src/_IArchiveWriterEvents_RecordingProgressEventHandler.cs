/*
 * .NET delegate matching _IArchiveWriterEvents.RecordingProgress, including its marshaling, and
 * kept out of COM by ComVisible(false).
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [ComVisible(false)]
    public delegate void _IArchiveWriterEvents_RecordingProgressEventHandler([In, MarshalAs(UnmanagedType.Interface)] CArchiveWriter pEventSource, [In] int Progress);
}
