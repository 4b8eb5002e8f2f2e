/*
 * .NET delegate with the same parameters and marshaling as _IAlarmInputEvents.StateChanged, hidden
 * from COM by ComVisible(false).
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [ComVisible(false)]
    public delegate void _IAlarmInputEvents_StateChangedEventHandler([In, MarshalAs(UnmanagedType.Interface)] CAlarmInput pEventSource, [In] bool State);
}
