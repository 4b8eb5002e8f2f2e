/*
 * COM dispatch event interface that reports the outcome of a connection attempt. It passes a
 * ConnectResultEnum, the URL as a BSTR and a CProxy for the device.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [Guid("B2266570-87C7-4AF1-994C-A483A8DDCDCC"), TypeLibType(4096), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IDeviceConnectorEvents {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void ConnectResult([In] ConnectResultEnum ConnectResult, [MarshalAs(UnmanagedType.BStr), In] string URL, [In, MarshalAs(UnmanagedType.Interface)] CProxy pDeviceProxy);
    }
}
