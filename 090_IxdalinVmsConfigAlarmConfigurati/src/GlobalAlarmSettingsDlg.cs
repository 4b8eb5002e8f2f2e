/*
 * Edits the alarm's maximum cameo count: the spin box starts from the settings object, and only
 * the OK click copies the value back into that same object.
 */
using System.Windows.Forms;
using ObjectRepository.Packages.SystemSettings;

namespace Ixdalin.Vms.Config.AlarmConfiguration
{
    /// <summary>The global alarm settings: how many cameos (1 to 5) an alarm shows; OK writes it into the system settings.</summary>
    internal class GlobalAlarmSettingsDlg : Form
    {
        private readonly SystemSettingsDataObject settings;
        private readonly NumericUpDown maxCameos = new NumericUpDown { Minimum = 1, Maximum = 5, Dock = DockStyle.Top };

        public GlobalAlarmSettingsDlg(SystemSettingsDataObject settings)
        {
            this.settings = settings;
            // AlarmMaxCameos must lie between 1 and 5, since NumericUpDown throws on a value
            // outside Minimum and Maximum.
            this.maxCameos.Value = settings.AlarmMaxCameos;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            ok.Click += delegate { this.settings.AlarmMaxCameos = (int)this.maxCameos.Value; };
            this.Controls.Add(this.maxCameos);
            this.Controls.Add(ok);
            // Enter clicks OK too, so the value is written back as well.
            this.AcceptButton = ok;
        }
    }
}
