/*
 * .NET delegate for a device-detected event that receives a single CDeviceInfo, hidden from COM.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Ixdalin.VideoSDK.Divar700Lib {
    [ComVisible(false)]
    public delegate void _IOpenDeviceDetectEvents_DeviceDetected2EventHandler([In, MarshalAs(UnmanagedType.Interface)] CDeviceInfo pValue);
}
