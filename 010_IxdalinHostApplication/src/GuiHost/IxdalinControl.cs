using System;
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using Ixdalin.IoCServiceProvider;

namespace Ixdalin.HostApplication.GuiHost
{
    /// <summary>
    /// A panel of the client that follows the appearance of the host application: it is styled when it loads and
    /// again each time the appearance changes (the control counterpart of Gui.IxdalinForm).
    /// </summary>
    public class IxdalinControl : UserControl
    {
        private Api.Appearance appearance;

        /// <summary>
        /// Applies the appearance to the control and its children; derived controls add their own styling.
        /// </summary>
        public virtual void OnAppearanceChanged(Api.Appearance appearance)
        {
            appearance.ApplyTo(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            appearance = RunningAppearance(DesignMode);
            if (appearance != null)
            {
                appearance.Changed += OnApplicationAppearanceChanged;
                OnAppearanceChanged(appearance);
            }
        }

        /// <summary>
        /// The appearance of the running application; null outside one (designer, tests), where there is nothing to
        /// follow. Shared with Gui.IxdalinForm.
        /// </summary>
        internal static Api.Appearance RunningAppearance(bool designMode)
        {
            IGuiApplication application = null;
            try
            {
                application = designMode ? null : ServiceProvider.GetObject<IGuiApplication>();
            }
            catch (InvalidOperationException)
            {
                // No service provider is set up.
            }

            return application?.Appearance;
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
