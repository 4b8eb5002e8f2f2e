/*
 * COM dispatch event interface through which an alarm input reports a state change, passing the
 * CAlarmInput that raised it and its new boolean state.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [GuidAttribute("42470795-DF31-43A7-8D84-B4CD0867EDD0"), TypeLibType(4096), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IAlarmInputEvents {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void StateChanged([In, MarshalAs(UnmanagedType.Interface)] CAlarmInput pEventSource, [In] bool State);
    }
}
