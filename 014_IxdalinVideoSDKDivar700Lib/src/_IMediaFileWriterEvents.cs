/*
 * COM dispatch event interface through which a media file writer reports that recording stopped
 * with a RecordingStoppedEnum reason, reports progress, and names each newly created file.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [GuidAttribute("5BF7095C-5B36-46EB-ABEA-7B62EA9E94E7"), TypeLibType(4096), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IMediaFileWriterEvents {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void RecordingStopped([In] RecordingStoppedEnum Reason);

        /// <summary>
        /// One callback carries five values: two integer second counts, a kilobyte count, the
        /// current recording time as an ITime64 interface and an error count.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        void Progress([In] int TotalEstSec, [In] int ElapsedSec, [In] int KBytesWritten, [In, MarshalAs(UnmanagedType.Interface)] ITime64 pCurrentRecTime, [In] int ErrorCount);

        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        void NewFileCreated([In, MarshalAs(UnmanagedType.BStr)] string Filename);
    }
}
