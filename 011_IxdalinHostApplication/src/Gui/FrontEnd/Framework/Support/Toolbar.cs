using System.Windows.Forms;

namespace Ixdalin.HostApplication.Gui.FrontEnd.Framework.Support
{
    /// <summary>
    /// The toolbar an <see cref="Layout.IToolbarFactory"/> builds for a window.
    /// </summary>
    public class Toolbar : Control
    {
    }
}
