/*
 * Declares the COM interface to a stored media database. It creates search sessions by type and
 * opens a media session for a track together with a playback controller. It also erases, protects
 * or unprotects a time span of a track, runs authentication over a time span, and cancels an
 * operation by transaction id. The track operations take their span as two ITime64 interface
 * pointers plus an Occurrence number, and each returns an int from the native side.
 */
namespace Ixdalin.VideoSDK.Divar700Lib {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [TypeLibType(4160)]
    [Guid("526C3656-FADA-4C63-A3D0-E8FEB0007BF7")]
    [ComImport()]
    public interface IMediaDatabase {
        /// <summary>
        /// SearchType crosses as its underlying integer, and the CSearchSession comes back as an
        /// interface pointer.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CSearchSession CreateSearchSession([In()] SearchTypeEnum SearchType);
        
        /// <summary>
        /// The caller supplies the IPlaybackController, which may be a managed implementation
        /// exposed to COM, alongside the TrackID.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CMediaSession GetMediaSession([In()] int TrackID, [In()] [MarshalAs(UnmanagedType.Interface)] IPlaybackController pController);
        
        /// <summary>
        /// EraseTrack, ProtectTrack and UnprotectTrack share one parameter shape in this order:
        /// TrackID, start, end, Occurrence; for vtable and DispId calls only position and type
        /// matter, not the parameter names.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int EraseTrack([In()] int TrackID, [In()] [MarshalAs(UnmanagedType.Interface)] ITime64 pStartTime, [In()] [MarshalAs(UnmanagedType.Interface)] ITime64 pEndTime, [In()] int Occurrence);
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int ProtectTrack([In()] int TrackID, [In()] [MarshalAs(UnmanagedType.Interface)] ITime64 StartTime, [In()] [MarshalAs(UnmanagedType.Interface)] ITime64 pEndTime, [In()] int Occurrence);
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int UnprotectTrack([In()] int TrackID, [In()] [MarshalAs(UnmanagedType.Interface)] ITime64 pStartTime, [In()] [MarshalAs(UnmanagedType.Interface)] ITime64 pEndTime, [In()] int Occurrence);

        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int PerformAuthentication([In()] [MarshalAs(UnmanagedType.Interface)] ITime64 pStartTime, [In()] [MarshalAs(UnmanagedType.Interface)] ITime64 pEndTime);

        /// <summary>
        /// CancelOperation returns nothing, so the only signal of a failed cancel is an exception
        /// from a failing HRESULT.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CancelOperation([In()] int TransactionID);
    }
}
