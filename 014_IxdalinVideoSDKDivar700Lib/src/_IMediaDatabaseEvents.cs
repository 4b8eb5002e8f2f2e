/*
 * COM dispatch event interface for media database operations. Progress reports a transaction ID
 * and percent complete together with a VideoSdkHresultEnum status, and Info passes a text message
 * as a BSTR.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [Guid("1246F4BC-788D-4637-A6E2-AA6249E0389C"), TypeLibType(4096), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IMediaDatabaseEvents {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void Progress([In] int TransactionID, [In] int ProgressPercent, [In] VideoSdkHresultEnum Status);

        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        void Info([In, MarshalAs(UnmanagedType.BStr)] string InfoText);
    }
}
