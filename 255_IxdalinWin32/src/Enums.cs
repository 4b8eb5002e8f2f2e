/*
 * Names Win32 constants for window messages, system commands, hit-test results, computer-name
 * format and DPI hosting. The numbers are handed to Windows unchanged, so they must equal the
 * values Windows uses.
 */
namespace Ixdalin.Win32
{
    /// <summary>
    /// Window messages.
    /// </summary>
    public enum WM
    {
        CLOSE = 0x0010,
        WM_NCHITTEST = 0x0084,
        WM_SYSCOMMAND = 0x0112,
        WM_SYSMENU = 0x0313
    }

    /// <summary>
    /// WM_SYSCOMMAND commands (wParam &amp; 0xFFF0).
    /// </summary>
    public enum SC
    {
        SC_MAXIMIZE = 0xF030
    }

    /// <summary>
    /// WM_NCHITTEST results.
    /// </summary>
    public enum HT
    {
        /// <summary>
        /// Returning one of these from a WM_NCHITTEST handler makes Windows treat the point as that
        /// area; HTCAPTION, for example, lets the window be dragged.
        /// </summary>
        HTCLIENT = 1,
        HTCAPTION = 2,
        HTLEFT = 10,
        HTRIGHT = 11,
        HTTOP = 12,
        HTTOPLEFT = 13,
        HTTOPRIGHT = 14,
        HTBOTTOM = 15,
        HTBOTTOMLEFT = 16,
        HTBOTTOMRIGHT = 17,
        HTBORDER = 18
    }

    public enum COMPUTER_NAME_FORMAT
    {
        ComputerNamePhysicalDnsHostname = 5
    }

    public enum THREAD_DPI_HOSTING_BEHAVIOR
    {
        THREAD_DPI_HOSTING_BEHAVIOR_MIXED = 1
    }
}
