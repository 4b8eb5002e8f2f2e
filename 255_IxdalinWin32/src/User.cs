/*
 * Declares user32 imports for sending and posting window messages, enumerating a thread's windows,
 * bringing windows forward or moving them, and setting per-thread DPI behaviour. The DPI setters
 * return the previous setting, so a caller can restore it when done.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixdalin.Win32
{
    /// <summary>
    /// Returning true continues the enumeration and false stops it.
    /// </summary>
    public delegate bool EnumThreadDelegate(IntPtr hWnd, IntPtr lParam);

    /// <summary>
    /// user32.dll: window messages, window placement and foreground, thread DPI settings.
    /// </summary>
    public static class User
    {
        /// <summary>
        /// Shares the value 1 with THREAD_DPI_HOSTING_BEHAVIOR; both SetThreadDpiHostingBehavior
        /// overloads bind to the same user32 export and differ only in this parameter type.
        /// </summary>
        public enum ThreadDpiHostingBehavior
        {
            DPI_HOSTING_BEHAVIOR_MIXED = 1
        }

        /// <summary>
        /// Passed to SetThreadDpiAwarenessContext, which returns the previous context so it can be
        /// set back afterwards.
        /// </summary>
        public static readonly IntPtr DPI_AWARENESS_CONTEXT_UNAWARE = new IntPtr(-1);

        [DllImport("user32.dll", EntryPoint = "SendMessageW", ExactSpelling = true)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Posts msg with 32-bit parameters, widened to the pointer-sized WPARAM and LPARAM.
        /// </summary>
        public static bool PostMessage(IntPtr hWnd, int msg, int wParam, int lParam)
        {
            // new IntPtr(int) sign-extends on 64-bit processes, so a negative wParam or lParam
            // keeps its value.
            return PostMessage(hWnd, (uint)msg, new IntPtr(wParam), new IntPtr(lParam));
        }

        [DllImport("user32.dll", EntryPoint = "PostMessageW", ExactSpelling = true, SetLastError = true)]
        private static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool EnumThreadWindows(uint dwThreadId, EnumThreadDelegate lpfn, IntPtr lParam);

        /// <summary>
        /// Nonzero means the window is visible.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int IsWindowVisible(IntPtr hWnd);

        /// <summary>
        /// Windows may refuse the change; AllowSetForegroundWindow lets the process with the given
        /// id bring a window forward.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool BringWindowToTop(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool AllowSetForegroundWindow(int dwProcessId);

        [DllImport("user32.dll")]
        public static extern THREAD_DPI_HOSTING_BEHAVIOR SetThreadDpiHostingBehavior(THREAD_DPI_HOSTING_BEHAVIOR value);

        [DllImport("user32.dll")]
        public static extern ThreadDpiHostingBehavior SetThreadDpiHostingBehavior(ThreadDpiHostingBehavior value);

        [DllImport("user32.dll")]
        public static extern IntPtr SetThreadDpiAwarenessContext(IntPtr dpiContext);
    }
}
