/*
 * Turns another process's top-level window into a child of a host control and back again.
 * EmbedMainWindow first saves the window's parent, style and screen rectangle in a memento, then
 * makes the window a borderless child, reparents it and stretches it over the host's client area.
 * ReleaseMainWindow restores those three values from the memento. The memento is opaque to callers
 * and has to come from EmbedMainWindow for the same window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Ixdalin.Vms.Client.OpClient.SubPrograms.Imp.CameoContent
{
    /// <summary>
    /// Embeds a sub-program's main window into a host control (as a child window filling it) and releases it again
    /// with its former parent, style and position.
    /// </summary>
    internal static class MainWindowEmbeddingHelper
    {
        /// <summary>
        /// The Win32 index of the window style for GetWindowLong and SetWindowLong, followed by the
        /// style bits this helper sets and clears.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_CHILD = 0x40000000;
        /// <summary>
        /// unchecked is needed because the high bit does not fit in a positive int.
        /// </summary>
        private const int WS_POPUP = unchecked((int)0x80000000);
        private const int WS_CAPTION = 0x00C00000;
        private const int WS_THICKFRAME = 0x00040000;

        private sealed class MainWindowStateMemento : IMainWindowStateMemento
        {
            public IntPtr Parent;
            public int Style;
            public RECT Bounds;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        public static void EmbedMainWindow(int processId, Control host, IntPtr mainWindowHandle, out IMainWindowStateMemento memento)
        {
            // State is read before any change, so the memento holds the window as it was.
            var state = new MainWindowStateMemento { Style = GetWindowLong(mainWindowHandle, GWL_STYLE), Parent = GetParent(mainWindowHandle) };
            GetWindowRect(mainWindowHandle, out state.Bounds);
            memento = state;
            // Adds the child bit and removes the popup, caption and sizing-frame bits, so inside
            // the host the window has no title bar or border.
            SetWindowLong(mainWindowHandle, GWL_STYLE, (state.Style | WS_CHILD) & ~(WS_POPUP | WS_CAPTION | WS_THICKFRAME));
            SetParent(mainWindowHandle, host.Handle);
            // After reparenting, coordinates are relative to the host, so 0,0 is the corner of its
            // client area.
            Win32.User.MoveWindow(mainWindowHandle, 0, 0, host.ClientSize.Width, host.ClientSize.Height, true);
        }

        public static void ReleaseMainWindow(IntPtr mainWindowHandle, IMainWindowStateMemento memento)
        {
            var state = memento as MainWindowStateMemento;
            // Any other memento, or null, cannot be restored, so the window is only made top-level
            // again.
            if (state == null)
            {
                SetParent(mainWindowHandle, IntPtr.Zero);
                return;
            }
            SetParent(mainWindowHandle, state.Parent);
            SetWindowLong(mainWindowHandle, GWL_STYLE, state.Style);
            // RECT holds the right and bottom edges, so width and height are differences; a window
            // from 100,50 to 900,650 comes back 800 by 600.
            Win32.User.MoveWindow(mainWindowHandle, state.Bounds.Left, state.Bounds.Top, state.Bounds.Right - state.Bounds.Left, state.Bounds.Bottom - state.Bounds.Top, true);
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll")]
        private static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);
    }

    /// <summary>The stream of a sub-program content: the proxy of the process launched for it.</summary>
    internal sealed class SubProgramCameoContentStream : Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.ICameoContentStream, IDisposable
    {
        public SubProgramCameoContentStream(ISubProgramProcessProxy processProxy)
        {
            ProcessProxy = processProxy;
        }

        public ISubProgramProcessProxy ProcessProxy { get; private set; }

        /// <summary>The container control that embedded the process owns and disposes the proxy.</summary>
        public void Dispose()
        {
            ProcessProxy = null;
        }
    }
}
