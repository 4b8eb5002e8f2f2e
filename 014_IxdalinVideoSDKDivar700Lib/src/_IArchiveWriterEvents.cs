/*
 * COM dispatch event interface through which a CArchiveWriter reports recording progress,
 * estimation progress and an estimated size. Each call carries the writer that raised it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [GuidAttribute("EFC1C2D2-C423-4A9D-8CA2-EA1A69E68775"), TypeLibType(4096), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IArchiveWriterEvents {
        /// <summary>
        /// Calls arrive by dispatch ID, so DispId values 1 to 3 must keep their current methods
        /// even if the methods are renamed or reordered.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void RecordingProgress([In, MarshalAs(UnmanagedType.Interface)] CArchiveWriter pEventSource, [In] int Progress);

        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        void EstimationProgress([In, MarshalAs(UnmanagedType.Interface)] CArchiveWriter pEventSource, [In] int Progress);

        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        void SizeEstimation([In, MarshalAs(UnmanagedType.Interface)] CArchiveWriter pEventSource, [In] ulong estimatedSize);
    }
}
