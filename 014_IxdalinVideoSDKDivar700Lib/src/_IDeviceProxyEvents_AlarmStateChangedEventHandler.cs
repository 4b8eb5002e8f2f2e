/*
 * .NET delegate matching _IDeviceProxyEvents.AlarmStateChanged, with an untyped IDispatch source,
 * hidden from COM.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [ComVisible(false)]
    public delegate void _IDeviceProxyEvents_AlarmStateChangedEventHandler([In, MarshalAs(UnmanagedType.IDispatch)] object pEventSource, [In] AlarmStateEnum AlarmState);
}
