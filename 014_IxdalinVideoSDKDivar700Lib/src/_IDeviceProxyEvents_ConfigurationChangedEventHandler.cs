/*
 * .NET delegate matching _IDeviceProxyEvents.ConfigurationChanged, passing the untyped source and
 * a ConfigurationActionEnum.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [ComVisible(false)]
    public delegate void _IDeviceProxyEvents_ConfigurationChangedEventHandler([In, MarshalAs(UnmanagedType.IDispatch)] object pEventSource, [In] ConfigurationActionEnum Action);
}
