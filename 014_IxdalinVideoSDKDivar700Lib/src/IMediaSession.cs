/*
 * Declares a COM interface that hands out a session's video and audio streams, each as a
 * CDataStream interface pointer.
 */
namespace Ixdalin.VideoSDK.Divar700Lib {
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [DefaultMemberAttribute("SessionID")]
    [TypeLibType(4160)]
    [Guid("FDF4E297-A599-4A87-9FB6-2AE19FF7ADD6")]
    [ComImport()]
    public interface IMediaSession {
        /// <summary>
        /// Late-bound callers reach these two methods by DispIds 3 and 4, while early-bound calls
        /// use consecutive vtable slots in the order shown.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CDataStream GetVideoStream();

        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CDataStream GetAudioStream();
    }
}
