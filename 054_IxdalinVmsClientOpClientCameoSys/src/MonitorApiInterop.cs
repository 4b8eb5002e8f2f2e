using System;
using System.Runtime.InteropServices;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    /// <summary>
    /// Native Windows calls used to look up the monitor under a control and its DPI.
    /// </summary>
    public static class MonitorApiInterop
    {
        /// <summary>
        /// Field order and types follow the native POINT layout, two 32-bit integers passed by
        /// value.
        /// </summary>
        public struct PointStruct
        {
            public int x, y;
            public PointStruct(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        /// <summary>
        /// The numeric values are passed straight to the native call and must stay as they are; Raw
        /// gives the physical pixel density of the monitor.
        /// </summary>
        public enum DpiType
        {
            Effective = 0,
            Angular = 1,
            Raw = 2,
        }

        /// <summary>
        /// Retrieves a handle to the display monitor that contains a specified point.
        /// </summary>
        /// <param name="pt">
        /// A PointStruct structure that specifies the point of interest in virtual-screen coordinates.
        /// </param>
        /// <param name="flags">Determines the function's return value if the point is not contained within any display monitor.</param>
        /// <returns>
        /// If the point is contained by a display monitor, the return value is an HMONITOR handle to that display monitor.
        /// If the point is not contained by a display monitor, the return value depends on the value of dwFlags.
        /// </returns>
        [DllImport("User32.dll", ExactSpelling = true)]
        public static extern IntPtr MonitorFromPoint(PointStruct pt, Int32 flags);

        /// <summary>
        /// Gets the dots-per-inch (dpi) value for a monitor.
        /// </summary>
        /// <param name="hmonitor">A handle to the monitor to query.</param>
        /// <param name="dpiType">
        /// The type of dpi being queried.
        /// Possible values are from the MonitorApiInterop.DpiType enumeration: Effective, Angular, and Raw.
        /// </param>
        /// <param name="dpiX">The value of the horizontal dpi.</param>
        /// <param name="dpiY">The value of the vertical dpi.</param>
        /// <returns>
        /// If the function succeeds, the return value is S_OK. If the function fails, the return value is one of the following HRESULT values:
        /// E_INVALIDARG Bad parameter was passed to the function.
        /// E_FAIL The function failed while fetching the corresponding DPI value or the app is DPI-unaware.
        /// </returns>
        [DllImport("Shcore.dll")]
        public static extern IntPtr GetDpiForMonitor([In] IntPtr hmonitor, [In] DpiType dpiType, [Out] out uint dpiX, [Out] out uint dpiY);
    }
}
