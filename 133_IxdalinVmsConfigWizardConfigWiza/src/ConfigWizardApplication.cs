/*
 * Hosts the WPF main window and keeps the view model it is given, which the window reads through
 * the static ViewModel property. Start registers settings when a registrator can be resolved, sets
 * the main window as the startup page and enters the message loop. On the first activation only,
 * setup is queued on the dispatcher. It pushes the "AfterAuthenticationUiThread" wiring stage on
 * the UI thread, then moves to a thread-pool thread to push "AfterAuthentication", create the
 * client channel and let the page manager handle pages. The view model's Cancel shuts the
 * application down, and a lost central server connection restarts the process.
 */
using System;
using System.Threading;
using System.Windows;
using Ixdalin.HostApplication.RestarterApi;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.Shared.Infrastructure.Remoting;
using log4net;
using Condition = Ixdalin.Vms.Client.Shared.ClientFoundation.ConfigSection.Condition;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp
{
    /// <summary>
    /// The wpf application.
    /// </summary>
    public class ConfigWizardApplication : Application
    {
        // ########## PRIVATE MEMBERS ##########

        /// <summary>
        /// The MainViewModel.
        /// </summary>
        private readonly MainViewModel viewModel;

        /// <summary>
        /// Checks if the app was already launched in the first time.
        /// </summary>
        private bool isActivated;

        // ########## CONSTRUCTORS ##########

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigWizardApplication"/> class.
        /// </summary>
        /// <param name="viewModel">
        /// The ViewModel that is used as the DataContext of the main view.
        /// </param>
        public ConfigWizardApplication(MainViewModel viewModel)
        {
            // The view model is required because the static ViewModel property and Restart cast
            // and use it without further checks.
            if (viewModel == null)
            {
                throw new ArgumentNullException(nameof(viewModel));
            }

            this.viewModel = viewModel;

            // register for exit event
            viewModel.Cancel += (s, e) => Current.Shutdown();
            // Restart is static, so this handler keeps no reference to this instance; it runs each
            // time the remoting service reports the central server connection lost.
            RemotingService.Instance.CentralServerConnectionLost += new ServerConnectionLostHandler(Restart);
        }

        #region Public methods

        /// <summary>
        /// Run the Wpf application.
        /// </summary>
        public void Start()
        {
            Ixdalin.HostApplication.Api.Application.ISettingsRegistrator settingsRegistrator;
            // The registrator is optional: if "AuthenticatedSettingsRegistry" cannot be resolved,
            // settings registration is skipped without error.
            if (ServiceProvider.TryGetObject<Ixdalin.HostApplication.Api.Application.ISettingsRegistrator>("AuthenticatedSettingsRegistry", out settingsRegistrator))
            {
                settingsRegistrator.RegisterSettings();
            }

            StartupUri = new Uri("/Ixdalin.Vms.ConfigWizard.ConfigWizardApp;component/MainWindow.xaml", UriKind.Relative);
            // Run blocks until the application shuts down, so Start returns only after exit.
            Run();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Provides the DataContext object for the main view.
        /// </summary>
        public static object ViewModel
        {
            get
            {
                // The cast requires the running Application to be a ConfigWizardApplication; any
                // other type throws InvalidCastException.
                return ((ConfigWizardApplication)Current).viewModel;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Restart the applicaiton
        /// </summary>
        public static void Restart()
        {
            // strip out the first argument (executable Path, which gets added automatically)
            string[] commandLineArgs = Environment.GetCommandLineArgs();
            string args = null;
            // Index 0 is the executable path; for {"app.exe", "-a", "-b"} args becomes "-a -b",
            // and with only the path it stays null.
            if (commandLineArgs.Length > 1)
            {
                args = string.Join(" ", commandLineArgs, 1, commandLineArgs.Length - 1);
            }

            // The restart is requested first, and only then is the view model's exit command
            // invoked for the current process.
            Restarter.RestartCurrentProcess(string.Empty, args);

            // shut down our process cleanly
            ((MainViewModel)ViewModel).OnExitCommand();
        }

        /// <summary>
        /// Overrides Application.OnActivated to activate ConfigurationTool.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            var logger = LogManager.GetLogger(typeof(ConfigWizardApplication));
            logger.InfoFormat("Activated");
            // OnActivated runs every time the application gains focus; this flag limits the setup
            // below to the first activation.
            if (this.isActivated)
            {
                return;
            }

            this.isActivated = true;

            // Background priority lets the dispatcher finish higher-priority work, such as
            // rendering the window, before setup starts.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new Action(InitializeStaffInUiThread));
        }
        #endregion

        #region Private methods
        private static void InitializeStaffInUiThread()
        {
            StackedApplicationContextProvider provider = ServiceProviderSetting<StackedApplicationContextProvider>.AppContextProvider;
            WiringConfigSection wiringConfig = GartevoConfigurationManager.GetSection<WiringConfigSection>("WiringDef");
            provider.PushContext(wiringConfig.ObjectDefinitions("AfterAuthenticationUiThread", Condition.Allways));

            // The resolved object is not used; only the resolution call is made.
            ServiceProvider.GetObject<ConfigWizardApplication>();

            var logger = LogManager.GetLogger(typeof(ConfigWizardApplication));
            logger.InfoFormat("InitializeStaff1");

            // The remaining setup runs on a thread-pool thread so the UI thread stays responsive.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                InitializeStaffInBackgroundThread();
            });
        }

        private static void InitializeStaffInBackgroundThread()
        {
            StackedApplicationContextProvider provider = ServiceProviderSetting<StackedApplicationContextProvider>.AppContextProvider;
            WiringConfigSection wiringConfig = GartevoConfigurationManager.GetSection<WiringConfigSection>("WiringDef");
            // Pushed on top of the UI-thread stage, giving the overall stage order Bootstrap,
            // Authentication, AfterAuthenticationUiThread, AfterAuthentication.
            provider.PushContext(wiringConfig.ObjectDefinitions("AfterAuthentication", Condition.Allways));

            RemotingService.CreateClientChannel();

            IPageManager pageManager = ServiceProvider.GetObject<IPageManager>();
            // If no page manager is resolved, page handling is skipped.
            if (pageManager != null)
            {
                pageManager.ManagePage();
            }

            var logger = LogManager.GetLogger(typeof(ConfigWizardApplication));
            logger.InfoFormat("InitializeStaff");
        }
        #endregion
    }
}
