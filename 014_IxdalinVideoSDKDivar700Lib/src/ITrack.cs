/*
 * Exposes one call that takes an IPlaybackController and returns a CMediaSession. Both cross as
 * COM interface pointers, and DispId 4 identifies the call to late-bound clients.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("C2830589-480F-44EB-98C6-C62E953B1069"), ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ITrack
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        CMediaSession GetMediaSession([In, MarshalAs(UnmanagedType.Interface)] IPlaybackController pPlaybackController);
    }
}
