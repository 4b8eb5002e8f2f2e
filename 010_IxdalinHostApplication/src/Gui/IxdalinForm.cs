using System;
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;

namespace Ixdalin.HostApplication.Gui
{
    /// <summary>
    /// A form that follows the appearance of the host application: it is styled when it loads and again each time
    /// the appearance changes.
    /// </summary>
    public class IxdalinForm : Form
    {
        private Api.Appearance appearance;

        /// <summary>
        /// Set by tools that show the form on its own, without the application around it (previews,
        /// UI tests): the form then shows sample content and skips the work that needs the application.
        /// </summary>
        public bool TestMode { get; set; }

        /// <summary>
        /// Applies the appearance to the form; derived forms add their own styling.
        /// </summary>
        protected virtual void OnAppearanceChanged(Api.Appearance appearance)
        {
            appearance.ApplyTo(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            appearance = GuiHost.IxdalinControl.RunningAppearance(DesignMode);
            if (appearance != null)
            {
                appearance.Changed += OnApplicationAppearanceChanged;
                OnAppearanceChanged(appearance);
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (appearance != null)
            {
                appearance.Changed -= OnApplicationAppearanceChanged;
                appearance = null;
            }

            base.OnHandleDestroyed(e);
        }

        private void OnApplicationAppearanceChanged(Api.Appearance changed)
        {
            OnAppearanceChanged(changed);
        }
    }
}
