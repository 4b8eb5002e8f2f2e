using System.Windows.Forms;
using ObjectRepository.Packages.Allegiant;

namespace Ixdalin.Vms.Config
{
    /// <summary>The dome settings of an Allegiant camera: whether it is a dome (the matrix drives it; it has no protocol of its own).</summary>
    internal class AllegiantDomeSettings : Form
    {
        public AllegiantDomeSettings(AllegiantCameraDataObject camera)
        {
            Text = Resource.DomeSettingsTitle;
            var dome = new CheckBox { Text = Resource.DomeEnabled, Checked = camera.IsDomeCamera, Dock = DockStyle.Top };
            Controls.Add(dome);
            DialogLayout.AddButtons(this);
            Height = 120;
            FormClosed += (s, e) =>
            {
                if (DialogResult == DialogResult.OK)
                {
                    camera.IsDomeCamera = dome.Checked;
                }
            };
        }
    }
}
