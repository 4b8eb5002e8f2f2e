using System.Drawing;
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Gui;
using Ixdalin.Vms.Client.Shared.ClientFoundation;
using Ixdalin.Vms.Config.Core;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Client.ConfigClient.Application
{
    /// <summary>
    /// The configuration client: loads its extensions (ConfigClientPlugins.xml) and shows the pages
    /// they publish, one tab each, in its main window.
    /// </summary>
    internal class ConfigClientApplication : GartevoClientApplication
    {
        public ConfigClientApplication()
            : base("ConfigClient", AuthApplicationType.ConfigClient, WindowStyle.Standard, SystemIcons.Application,
                   new Bitmap(1, 1), new Bitmap(1, 1), new Bitmap(1, 1), new StandardAppearance(WindowStyle.Standard))
        {
        }

        protected override string PostAuthenticationCondition()
        {
            return Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection.Condition.Allways;
        }

        // The log-on against the central server (P1) plugs in here: Authenticate() is not
        // overridden yet, so the base lets every start pass.

        /// <summary>
        /// Runs the message loop on the main window until it is closed.
        /// </summary>
        protected override bool Start()
        {
            bool result = base.Start();
            if (result)
            {
                startProgressIndicator.Stop();
                System.Windows.Forms.Application.Run(MainForm);
            }
            return result;
        }

        protected override void OnReadyToAddForms()
        {
            AddForm(new ConfigMainForm(((Ixdalin.HostApplication.ApiHost.IApplication)this).Name, EntryPoint.ConfigurationControls));
            base.OnReadyToAddForms();
        }
    }
}
