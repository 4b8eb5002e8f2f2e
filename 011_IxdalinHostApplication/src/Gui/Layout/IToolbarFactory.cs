using System.Windows.Forms;
using Ixdalin.HostApplication.Gui.FrontEnd.Framework.Support;

namespace Ixdalin.HostApplication.Gui.Layout
{
    /// <summary>
    /// Factory to create various toolbars on user and power view settings.
    /// </summary>
    public interface IToolbarFactory
    {
        /// <summary>
        /// The flag selects the power viewer tool set instead of the ordinary one.
        /// </summary>
        Toolbar Create(Control control, bool isPowerViewerConfiguration);
    }
}
