/*
 * .NET delegate matching _IDeviceProxyEvents.ConnectionStateChanged, with an untyped IDispatch
 * source, hidden from COM.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [ComVisible(false)]
    public delegate void _IDeviceProxyEvents_ConnectionStateChangedEventHandler([In, MarshalAs(UnmanagedType.IDispatch)] object pEventSource, [In] ConnectResultEnum State);
}
