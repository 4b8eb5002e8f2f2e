/*
 * Ties the keyboard plug-in to the host application's lifetime. The constructor reads the serial
 * port from the local workstation's keyboard profile. Start does nothing without one; otherwise it
 * builds the ClientKeyboard at once if the application has started, or from the application's
 * Starting event if not. Building also subscribes to Stopping, so the keyboard is disposed when
 * the application stops, unless Stop has already done so.
 */
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Vms.Client.OpClient.UserOptions;
using Ixdalin.Vms.Shared.Keyboard;
using ObjectRepository;
using Ixdalin.Vms.Shared.UserService;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Client.OpClient.Keyboard
{
    internal class ClientPlugIn : IKeyboardPlugIn
    {
        private readonly IApplication application;
        private readonly IMultisiteStatusProvider multisiteStatusProvider;
        private readonly INonGraphicalUserOptions userOptions;
        private readonly ICentralServerManager centralServerManager;

        private readonly SerialPortDataObject port;
        private ClientKeyboard keyboard;
        private readonly IWorkstationProfileProvider workstationProfileProvider;

		public ClientPlugIn(IObjectBroker theBroker, IApplication application,
                            IMultisiteStatusProvider multisiteStatusProvider, INonGraphicalUserOptions userOptions, ICentralServerManager centralServerManager,IWorkstationProfileProvider workstationProfileProvider)
        {
            this.application = application;
            this.multisiteStatusProvider = multisiteStatusProvider;
            this.userOptions = userOptions;
            this.centralServerManager = centralServerManager;
            this.workstationProfileProvider = workstationProfileProvider;
            port = GetConfiguredPort();
        }

        public void Start()
        {
            if (port == null)
                return;

            // Before the application has started, the keyboard is created from the Starting event;
            // the port read in the constructor is used either way.
            if (application.Status != ApplicationStatus.Started)
            {
                application.Starting += (c, e) => MakeKeyboardController(port);
                return;
            }

            MakeKeyboardController(port);
        }

        private SerialPortDataObject GetConfiguredPort()
        {
            IntuiKeyDataObject keyboardWorkstationProfile =
                workstationProfileProvider.LocalWorkstation.Keyboard as IntuiKeyDataObject;

            // Returns null when the local keyboard profile is not an IntuiKeyDataObject, which
            // makes Start do nothing.
            return keyboardWorkstationProfile != null ? keyboardWorkstationProfile.Connection : null;
        }

        private void MakeKeyboardController(SerialPortDataObject serialPort)
        {
            keyboard = new ClientKeyboard(serialPort, multisiteStatusProvider, userOptions, centralServerManager);
            application.Stopping += ApplicationStopping;
        }

        private void ApplicationStopping(object sender, ApplicationStopEventArgs e)
        {
            if (keyboard == null)
                return;

            Stop();
        }

        public void Stop()
        {
            if (keyboard == null)
                return;

            keyboard.Dispose();
            // Clearing the field makes a second Stop, or the Stopping event after a manual Stop,
            // do nothing.
            keyboard = null;
        }
    }
}
