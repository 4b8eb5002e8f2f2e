using System;
using System.Runtime.InteropServices;

namespace Ixdalin.Win32
{
    /// <summary>
    /// Tells whether this system offers a Win32 call before it is made, by looking the function up
    /// in the loaded user32.dll (the reported Windows version is not reliable for that).
    /// </summary>
    public static class OperatingSystemHelper
    {
        /// <summary>
        /// SetThreadDpiHostingBehavior: Windows 10 version 1803 and later.
        /// </summary>
        public static bool IsThreadDpiHostingBehaviorSupported()
        {
            return IsUser32Function("SetThreadDpiHostingBehavior");
        }

        /// <summary>
        /// SetThreadDpiAwarenessContext: Windows 10 version 1607 and later.
        /// </summary>
        public static bool IsThreadDpiAwarenessContextSupported()
        {
            return IsUser32Function("SetThreadDpiAwarenessContext");
        }

        private static bool IsUser32Function(string name)
        {
            // Outside Windows there is no user32.dll to ask.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return false;
            }

            IntPtr user32 = GetModuleHandle("user32.dll");
            return user32 != IntPtr.Zero && GetProcAddress(user32, name) != IntPtr.Zero;
        }

        [DllImport("kernel32.dll", EntryPoint = "GetModuleHandleW", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);
    }
}
