/*
 * COM dispatch event interface through which a relay reports a state change, passing the CRelay
 * that raised it and its new boolean state.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [GuidAttribute("D7544F1E-24A4-43BD-A337-FF634B3AE96C"), TypeLibType(4096), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IRelayEvents {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void StateChanged([In, MarshalAs(UnmanagedType.Interface)] CRelay pEventSource, [In] bool State);
    }
}
