using System.Drawing;
using System.Windows.Forms;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.Shared.StreamVisualization;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContentContainer
{
    public delegate void NewCameoContentHandler(ContentDisplay container, ICameoContent newCameoContent, ICameoContent oldCameoContent);

    /// <summary>
    /// A window of the operator client that shows one content outside the cameo spaces (e.g. the map and document
    /// display): assigning a content tears the old one down and shows the new one filling the window.
    /// </summary>
    public class ContentDisplay : IxdalinControl, IVisualContainer
    {
        private ICameoContent cameoContent;

        public ContentDisplay()
        {
            AllowDrop = true;
        }

        public event NewCameoContentHandler NewCameoContent;

        /// <summary>The content shown (null: the window is empty).</summary>
        public ICameoContent CameoContent
        {
            get => cameoContent;
            set
            {
                ICameoContent oldContent = cameoContent;
                oldContent?.TearDown(value);
                Controls.Clear();

                cameoContent = value;
                if (value != null)
                {
                    Control view = value.ReplaceView(oldContent);
                    view.Dock = DockStyle.Fill;
                    Controls.Add(view);
                    value.SetUp(view);
                }

                NewCameoContent?.Invoke(this, value, oldContent);
            }
        }

        public Point GetPointToClient(Point point) => PointToClient(point);
    }
}
