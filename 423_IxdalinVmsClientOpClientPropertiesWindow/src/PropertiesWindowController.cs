using System.Windows.Forms;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;

namespace Ixdalin.Vms.Client.OpClient.PropertiesWindow
{
    /// <summary>
    /// The operator client's properties window: one window listing the properties of the object last asked for.
    /// </summary>
    public class PropertiesWindowController
    {
        private Form window;
        private PropertyGrid grid;

        /// <summary>Shows the properties of a camera (or other device) found in a pane, over the pane's window.</summary>
        public void ShowCameraInformation(ICameo cameo, object cameraObject)
        {
            if (window == null || window.IsDisposed)
            {
                grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
                window = new Form { ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent, Width = 360, Height = 420 };
                window.Controls.Add(grid);
            }

            grid.SelectedObject = cameraObject;
            window.Text = cameraObject.ToString();

            if (!window.Visible)
            {
                window.Show((cameo as Control)?.FindForm());
            }

            window.BringToFront();
        }
    }
}
