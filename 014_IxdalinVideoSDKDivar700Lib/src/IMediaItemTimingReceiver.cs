/*
 * Declares a COM callback interface that takes batches of item timings through methods named for
 * arrival, decoding, dropping and rendering, plus a parameterless Flush. A managed class can
 * implement it and be assigned to ILiveDataStream.TimingReceiver.
 */
namespace Ixdalin.VideoSDK.Divar700Lib {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [TypeLibType(4160)]
    [Guid("7301D1C6-595D-4F2E-AD92-15875CCDF715")]
    [ComImport()]
    public interface IMediaItemTimingReceiver {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Flush();
        
        /// <summary>
        /// Each Items method takes one IMediaItemTimings collection per call, so a single call may
        /// carry several entries; an implementation should walk Count or use foreach rather than
        /// assume one item.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ItemsArrived([In()] [MarshalAs(UnmanagedType.Interface)] IMediaItemTimings pTimings);
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ItemsDecoded([In()] [MarshalAs(UnmanagedType.Interface)] IMediaItemTimings pTimings);
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ItemsDropped([In()] [MarshalAs(UnmanagedType.Interface)] IMediaItemTimings pTimings);
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ItemsRendered([In()] [MarshalAs(UnmanagedType.Interface)] IMediaItemTimings pTimings);
	}
}
