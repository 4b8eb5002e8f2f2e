using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Config.TreeNodeEditing;

namespace Ixdalin.Vms.Config.DeviceTreePage
{
    /// <summary>
    /// Registered for every device type so that the toolbar's Help button shows; the help page comes from the
    /// editor's HelpId, so it adds no menu entry.
    /// </summary>
    internal class HelpProvider : MenuProvider
    {
        public HelpProvider(ITreeNodeEditInfoProvider treeNodeEditInfoProvider)
        {
        }

        public Menu Menu(object tag)
        {
            return null;
        }
    }
}
