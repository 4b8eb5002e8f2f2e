using System.Windows.Forms;

namespace Ixdalin.HostApplication.Gui
{
    /// <summary>
    /// Interface for a window state provider.
    /// </summary>
    public interface IWindowStateProvider
    {
        /// <summary>
        /// Gets the current window state of a form.
        /// </summary>
        FormWindowState FormWindowState { get; }
    }
}
