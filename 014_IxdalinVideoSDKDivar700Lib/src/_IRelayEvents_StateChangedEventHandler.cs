/*
 * .NET delegate matching _IRelayEvents.StateChanged, including its marshaling, hidden from COM.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [ComVisible(false)]
    public delegate void _IRelayEvents_StateChangedEventHandler([In, MarshalAs(UnmanagedType.Interface)] CRelay pEventSource, [In] bool State);
}
