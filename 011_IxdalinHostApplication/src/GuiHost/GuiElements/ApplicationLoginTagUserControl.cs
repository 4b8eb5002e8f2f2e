using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Ixdalin.Vms.Core;

namespace Ixdalin.HostApplication.GuiHost.GuiElements
{
    /// <summary>
    /// The tag in a login or start window that names the application: its bitmap, its name (none
    /// when ApplicationName is null) and the program version.
    /// </summary>
    public class ApplicationLoginTagUserControl : UserControl
    {
        private string applicationName;
        private Image bitmap;
        private bool versionNumberOnly;

        public ApplicationLoginTagUserControl()
        {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public string ApplicationName
        {
            get { return this.applicationName; }
            set
            {
                this.applicationName = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// The kind of application the tag stands for.
        /// </summary>
        public AuthApplicationType ApplicationType { get; set; }

        public Image Bitmap
        {
            get { return this.bitmap; }
            set
            {
                this.bitmap = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Shows the version number alone, without bitmap and application name.
        /// </summary>
        public void ShowVersionNumberOnly()
        {
            this.versionNumberOnly = true;
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            float y = 0;
            if (!this.versionNumberOnly)
            {
                if (this.bitmap != null)
                {
                    e.Graphics.DrawImage(this.bitmap, 0, 0);
                    y = this.bitmap.Height;
                }

                if (!string.IsNullOrEmpty(this.applicationName))
                {
                    TextRenderer.DrawText(e.Graphics, this.applicationName, this.Font, new Point(0, (int)y), this.ForeColor);
                    y += this.Font.GetHeight(e.Graphics);
                }
            }

            string version = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString();
            TextRenderer.DrawText(e.Graphics, version, this.Font, new Point(0, (int)y), this.ForeColor);
        }
    }
}
