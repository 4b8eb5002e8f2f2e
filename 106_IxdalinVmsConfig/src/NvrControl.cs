using System.Windows.Forms;
using ObjectRepository.Packages.Nvr;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// The editor page of one NVR: its name and network address. Written from NvrEditor's and the menus' calls.
    /// </summary>
    internal class NvrControl : UserControl
    {
        private readonly Label label = new Label { Dock = DockStyle.Top, AutoSize = true };
        private NVRDataObject nvr;

        public NvrControl()
        {
            Controls.Add(label);
        }

        /// <summary>The name a new NVR gets from its network address.</summary>
        public static string CreateDisplayName(string networkAddress)
        {
            return string.Format(Resources.Resources.NVR_Display_Name, networkAddress);
        }

        public void LoadConfiguration(NVRDataObject nvr)
        {
            this.nvr = nvr;
            label.Text = nvr.DisplayName + " (" + nvr.NetworkAddress + ")";
        }

        public void EndEditing()
        {
            nvr = null;
        }

        public void AppearanceChanged(Ixdalin.HostApplication.Api.Appearance appearance)
        {
        }
    }
}
