using System.Windows.Forms;

namespace Ixdalin.Vms.Config.DeviceTreePage
{
    /// <summary>
    /// The NVR manager dialog (shown only with the NvrSupportEnabled command line switch); it holds no content yet.
    /// </summary>
    internal class NVRManager : Form
    {
        public NVRManager()
        {
            this.Text = Resources.IDS_NVR_MANAGER;
        }
    }
}
