/*
 * COM dispatch event interface through which playback reports its current position as an ITime64
 * and a change of playback rate as an integer, under DispIds 1 and 2.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [GuidAttribute("D6490969-05FA-46E4-ABC7-3BC6E6530BD0"), TypeLibType(4096), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IPlaybackControllerEvents {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void PlaybackTime([In, MarshalAs(UnmanagedType.Interface)] ITime64 pCurrentPlaybackTime);

        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        void PlaybackSpeed([In] int Rate);
    }
}
