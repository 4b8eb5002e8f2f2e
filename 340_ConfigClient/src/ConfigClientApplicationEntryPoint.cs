using System;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using ApiHostApplication = Ixdalin.HostApplication.ApiHost.Application;

namespace Ixdalin.Vms.Client.ConfigClient.Application
{
    /// <summary>
    /// Class containing the configuration client application entry point.
    /// </summary>
    class ConfigClientApplicationEntryPoint
    {
        /// <summary>
        /// Program entry point: pushes the Bootstrap wiring, which names the "GuiApplication", then
        /// the Authentication wiring, and starts the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            ApiHostApplication.SetupLogging();

            var provider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            var config = GartevoConfigurationManager.GetSection<WiringConfigSection>("WiringDef");
            provider.PushContext(config.ObjectDefinitions("Bootstrap", Condition.Allways));

            var app = ServiceProvider.GetObject<IGuiApplication>("GuiApplication");
            provider.PushContext(config.ObjectDefinitions("Authentication", Condition.Allways));
            app.Start();
        }
    }
}
