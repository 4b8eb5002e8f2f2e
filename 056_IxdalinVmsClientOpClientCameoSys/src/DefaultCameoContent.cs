using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoSpace
{
    /// <summary>
    /// The content of an empty pane, or of a displayable no content service works with (named by it): an empty view.
    /// </summary>
    internal class DefaultCameoContent : CameoContentBase, IDefaultCameoContent
    {
        public DefaultCameoContent(ICameoDisplayable cameoDisplayable)
            : base(cameoDisplayable.DisplayName ?? string.Empty, null, cameoDisplayable)
        {
        }

        public override Control ReplaceView(ICameoContent oldContent)
        {
            return Control = new Panel { BackColor = Color.Black };
        }

        protected override void SetUpContent(Control control)
        {
        }

        protected override void TearDownContent(ICameoContent newContent)
        {
            Control.Dispose();
        }
    }
}
