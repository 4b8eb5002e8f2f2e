/*
 * Declares ole32 imports that return HRESULTs, compared with S_OK. The imports cover per-thread
 * COM call cancellation, where enabling and disabling are paired on the calling thread, and
 * creating a COM stream over global memory.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Ixdalin.Win32
{
    /// <summary>
    /// ole32.dll: COM call cancellation and streams on global memory.
    /// </summary>
    public static class Ole
    {
        public const uint S_OK = 0;

        [DllImport("ole32.dll")]
        public static extern uint CoCancelCall(uint dwThreadId, uint ulTimeout);

        [DllImport("ole32.dll")]
        public static extern uint CoEnableCallCancellation(IntPtr pReserved);

        [DllImport("ole32.dll")]
        public static extern uint CoDisableCallCancellation(IntPtr pReserved);

        /// <summary>
        /// Passing IntPtr.Zero for hGlobal lets the stream allocate its own memory, which
        /// fDeleteOnRelease frees together with the stream.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern int CreateStreamOnHGlobal(IntPtr hGlobal, bool fDeleteOnRelease, out IStream ppstm);
    }
}
