/*
 * A progress dialog owned by the host's main form, showing a title, help text, an optional centred
 * image and a bar that is either a marquee or a set value. Pressing Alt+F4 sets a flag that
 * cancels the next FormClosing, while the class's own Close first detaches that handler so a close
 * from code goes through.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.HostApplication.GuiHost;

using WindowsForms = System.Windows.Forms;

namespace Ixdalin.Vms.Config.OffsiteConfig
{
    public partial class ProgressDialog : WindowsForms.Form
    {
        /// <summary>
        /// Set by OnKeyDown and cleared by OnFormClosing, so only the one close right after Alt+F4
        /// is cancelled.
        /// </summary>
        private bool f4Pressed;

        public ProgressDialog(string title, string helpText, Image image)
        {
            Owner = GuiHost.Application.MainForm;

            InitializeComponent();

            Text = title;
            this.helpText.Text = helpText;

            if (image == null)
            {
                pictureBox.Visible = false;
            }
            else
            {
                pictureBox.Visible = true;
                pictureBox.BackgroundImage = image;
                pictureBox.BackgroundImageLayout = WindowsForms.ImageLayout.Center;
            }

            KeyDown += OnKeyDown;
            FormClosing += OnFormClosing;
        }

        /// <summary>
        /// Write-only; null switches back to Marquee, and a number must lie within the bar's
        /// Minimum–Maximum or ProgressBar throws.
        /// </summary>
        public int? Progress
        {
            set
            {
                if (value.HasValue)
                {
                    progressBar.Style = WindowsForms.ProgressBarStyle.Continuous;
                    progressBar.Value = value.Value;
                }
                else
                {
                    progressBar.Style = WindowsForms.ProgressBarStyle.Marquee;
                }
            }
        }

        /// <summary>
        /// Hides Form.Close, so this runs only when called through a ProgressDialog reference; a
        /// call through a plain Form reference can still be cancelled.
        /// </summary>
        public new void Close()
        {
            FormClosing -= OnFormClosing;
            base.Close();
        }

        private void OnFormClosing(object sender, CancelEventArgs e)
        {
            // After Alt+F4 this cancels once, then the reset lets later closes through.
            e.Cancel = f4Pressed;
            f4Pressed = false;
        }

        private void OnKeyDown(object sender, WindowsForms.KeyEventArgs e)
        {
            if (e is { Alt: true, KeyCode: WindowsForms.Keys.F4 })
            {
                // Block Alt+F4 keypress
                e.SuppressKeyPress = true;
                f4Pressed = true;
            }
        }
    }
}
