/*
 * COM dispatch event interface through which device discovery reports a device appearing or being
 * removed. Both calls carry a CDeviceInfo describing the device, under DispIds 1 and 2.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [Guid("94E4AE8D-3B94-4ADE-BA64-BE45968B90CD"), TypeLibType(4096), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IDeviceFinderEvents {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void DeviceDetected([In, MarshalAs(UnmanagedType.Interface)] CDeviceInfo pDeviceInfo);

        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        void DeviceRemoved([In, MarshalAs(UnmanagedType.Interface)] CDeviceInfo pDeviceInfo);
    }
}
