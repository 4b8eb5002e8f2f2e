using System.Windows.Forms;
using Ixdalin.HostApplication.Gui.FrontEnd.Framework.Support;

namespace Ixdalin.HostApplication.Gui.Layout
{
    /// <summary>
    /// Puts the application's toolbar at the top of a window (the wiring's "ToolbarFactory"). No file names a tool of
    /// either tool set, so both toolbars are empty.
    /// </summary>
    public class ToolbarFactory : IToolbarFactory
    {
        public Toolbar Create(Control control, bool isPowerViewerConfiguration)
        {
            var toolbar = new Toolbar { Dock = DockStyle.Top };
            control.Controls.Add(toolbar);
            return toolbar;
        }
    }
}
