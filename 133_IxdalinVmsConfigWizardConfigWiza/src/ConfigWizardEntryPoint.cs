/*
 * Serves as the process entry point and lets only one full instance run. A second instance shows
 * an OK dialog in a placeholder application, and a named mutex limits that dialog to one extra
 * instance. The primary instance sets up logging and UI culture before building the service
 * wiring. It then pushes the "Bootstrap" stage before resolving the application and the
 * "Authentication" stage before starting it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Win32;
using log4net.Config;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp
{
    public static class ConfigWizardEntryPoint
    {
        /// <summary>
        /// WPF requires the UI thread to be single-threaded apartment.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            StartApp();
        }

        private static void StartApp()
        {
            Kernel.SetDllDirectory("");

            if (!Ixdalin.HostApplication.ApiHost.Application.IsSingleInstance())
            {
                // A further instance that cannot take this mutex within 1 ms returns silently, so
                // at most one dialog is shown at a time.
                using (var mutex = new Mutex(false, "ConfigWizard.NotificationSync"))
                {
                    if (!mutex.WaitOne(1, false))
                    {
                        // you are not the only instance...
                        return;
                    }

                    var viewModel = new OkDialogViewModel();
                    var applicationDummy = new ConfigWizardApplicationDummy(viewModel);
                    // The dialog shows the entry assembly's path, and its Cancel shuts the
                    // placeholder application down.
                    viewModel.SetContent(Assembly.GetEntryAssembly().Location);
                    viewModel.Cancel += ((s, e) => applicationDummy.Shutdown());
                    applicationDummy.Start();
                    // Released only after the placeholder application's Start returns.
                    mutex.ReleaseMutex();
                }

                return;
            }
            // Logging is configured first so the later startup steps can log.
            SetupLogging();
            SetupUICulture();
            WiringConfigSection wiringConfig = GartevoConfigurationManager.GetSection<WiringConfigSection>("WiringDef");
            // Setup creates the stacked provider; each PushContext adds a wiring stage on top of
            // the earlier ones.
            StackedApplicationContextProvider applicationProvider = ServiceProviderSetting<StackedApplicationContextProvider>.Setup();
            applicationProvider.PushContext(wiringConfig.ObjectDefinitions("Bootstrap", Condition.Allways));
            // The application must be resolved after Bootstrap is pushed, and Authentication is
            // pushed after resolution but before Start.
            ConfigWizardApplication application = ServiceProvider.GetObject<ConfigWizardApplication>();
            applicationProvider.PushContext(wiringConfig.ObjectDefinitions("Authentication", Condition.Allways));
            application.Start();
        }

        private static void SetupUICulture()
        {
            // Any UI language other than German or English falls back to English; fr-FR becomes
            // "en", while de-AT stays unchanged.
            if (!Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.Equals("de") && !Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.Equals("en"))
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
            }
        }

        private static void SetupLogging()
        {
            // With no configured log4net file name, logging is left unconfigured.
            string configFile = ConfigReader.GetString("Log4netConfigFile", null);
            if (configFile != null)
            {
                // The configured name is resolved relative to the executing assembly's directory.
                string path = Path.Combine(GetExecutingAssemblyDirectory(), configFile);

                // environment variables have to be set in native code due to missing handle in .NET
                // https://stackoverflow.com/questions/754214/environment-setenvironmentvariablestring-name-string-value-doesnt-seems-to
                int status = Kernel.SetEnvironmentVariable("COMMONAPPDATA", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                // A negative status stops startup with an exception before log4net is configured.
                if (status < 0)
                {
                    throw new InvalidOperationException("SetEnvironmentVariable failed! ErrorCode: Ox" + status.ToString("X8"));
                }

                // ConfigureAndWatch also reloads the logging configuration whenever the file
                // changes.
                XmlConfigurator.ConfigureAndWatch(new FileInfo(path));
            }
        }

        private static string GetExecutingAssemblyDirectory()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
    }
}
