/*
 * COM dispatch event interface through which a device proxy reports changes in connection state,
 * received device events, configuration changes and alarm state changes. The four methods are
 * bound to DispIds 1 to 4, so those IDs must stay with their methods.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [Guid("7B8A3B8E-687A-416E-9FEB-91D01031650E"), TypeLibType(4096), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IDeviceProxyEvents {
        /// <summary>
        /// Unlike most event interfaces here, the source arrives as an untyped IDispatch object, so
        /// a handler must cast it to the type it expects.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void ConnectionStateChanged([In, MarshalAs(UnmanagedType.IDispatch)] object pEventSource, [In] ConnectResultEnum State);

        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        void DeviceEventReceived([In, MarshalAs(UnmanagedType.IDispatch)] object pEventSource, [MarshalAs(UnmanagedType.Interface), In] CEvent pEvent);

        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        void ConfigurationChanged([In, MarshalAs(UnmanagedType.IDispatch)] object pEventSource, [In] ConfigurationActionEnum Action);

        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        void AlarmStateChanged([In, MarshalAs(UnmanagedType.IDispatch)] object pEventSource, [In] AlarmStateEnum AlarmState);
    }
}
