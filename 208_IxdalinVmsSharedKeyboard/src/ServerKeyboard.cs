/*
 * Drives the keyboard attached to one decoder by following the decoder's connection state. It
 * builds the keyboard object graph when the decoder is connected and tears it down when it is not.
 * ConnectAsynchronously subscribes to the decoder device's connection events and replays its
 * current state; a change to Connected calls Connect, and any other change calls Close. A send or
 * channel error closes the keyboard and arms a one-shot reconnect timer, which reconnects only
 * while the decoder is still connected. Login authenticates the user and then wires soft keys, a
 * dome locker and a PTZ handler; logoff releases the locker. Every state change is made under
 * syncConnectionState.
 */
using Ixdalin.IoCServiceProvider;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Service.Service.Shared.Services;
using Ixdalin.Vms.Shared.Dome.Services;
using Ixdalin.Vms.Shared.Dome.Services.DomeReservation;
using Ixdalin.Vms.Shared.Dome.Support;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Keyboard.IntuiKeyboard;
using Ixdalin.Vms.Shared.Keyboard.IntuiKeyboard.Display;
using Ixdalin.Vms.Shared.Keyboard.IntuiKeyboard.Server;
using Ixdalin.Vms.Shared.LogbookWriter;
using Ixdalin.Vms.Shared.AnalogMonitor.Services;
using log4net;
using System;
using System.Threading;
using Ixdalin.Vms.Shared.VcsServices;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer;
using Ixdalin.Vms.Shared.Vcs.VcsRcpWrapper;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.VideoSDK;
using ConnectionState = Ixdalin.Vms.Shared.VcsServices.ConnectionState;

namespace Ixdalin.Vms.Shared.Keyboard
{
    internal class ServerKeyboard : IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ServerKeyboard));
        /// <summary>
        /// Passed to ServerMsgSender as its response timeout in milliseconds.
        /// </summary>
        private const int ResponseTimeoutMilliSecs = 4000;
        /// <summary>
        /// Passed to IntuiServerKeyboard as its input timeout.
        /// </summary>
        private const int KeyboardInputTimeout = 5000;
        /// <summary>
        /// Delay of 15000 ms before the one-shot reconnect timer fires after a keyboard error.
        /// </summary>
        private const int KeyboardConnectionRetryInterval = 15000;
        private readonly IAnalogMonitorService monitorService;
        private readonly ICameraDiscoveryService cameraFinder;
        private readonly IVcsDeviceFactory vcsDeviceFactory;
        private readonly ICallSequencerManager callSequencerManager;
        private readonly string decoderIp;
        private readonly string decoderPwd;
        private readonly ushort decoderPort;
        /// <summary>
        /// Created once and reused across reconnects; each Close removes the context it holds.
        /// </summary>
        private readonly SecurityContextHandler securityContextHandler = new SecurityContextHandler();
        private ServerKeyboardConnection serverKeyboardConnection;
        private IMonitorSelectionProvider selection;
        private AnalogMonitorSelection analog;
        private IKeyboard keyboard;
        private ServerMsgSender msgSender;
        private Timer reconnectKeyboardTimer;
        private bool disposed;
        private Guid decoderId;
        private IVcsRcpDevice vcsRcpDevice;
        private IDomeLockerFactory domeLockerFactory;
        private IDomeLocker domeLocker;
        /// <summary>
        /// Guards decoder state, timer and keyboard graph, which are touched from device events,
        /// timer callbacks and public calls.
        /// </summary>
        private readonly object syncConnectionState = new object();
        /// <summary>
        /// Starts at NotConnected, so a first report of Connected counts as a change and calls
        /// Connect.
        /// </summary>
        private ConnectionState decoderConnectionState = ConnectionState.NotConnected;

        public ServerKeyboard(IDomeLockerFactory domeLockerFactory, IAnalogMonitorService monitorService,
            ICameraDiscoveryService cameraFinder, IVcsDeviceFactory vcsDeviceFactory,
            ICallSequencerManager callSequencerManager, Guid decoderId, string decoderIp, string decoderPwd, ushort decoderPort)
        {
            this.domeLockerFactory = domeLockerFactory;
            this.monitorService = monitorService;
            this.cameraFinder = cameraFinder;
            this.vcsDeviceFactory = vcsDeviceFactory;
            this.callSequencerManager = callSequencerManager;
            this.decoderId = decoderId;
            this.decoderIp = decoderIp;
            this.decoderPwd = decoderPwd;
            this.decoderPort = decoderPort;
        }

        public void Connect()
        {
            lock (syncConnectionState)
            {
                // Once disposed, nothing reconnects, even if a timer callback or state event
                // arrives later.
                if (disposed)
                {
                    return;
                }

                // Any pending reconnect is cancelled because the connection is being made now.
                StopTimer();

                // The existing connection is reused; Close sets it to null, so after an error or
                // disconnect a new one is built here.
                if (serverKeyboardConnection == null)
                {
                    serverKeyboardConnection = new ServerKeyboardConnection(GetConnectionString(decoderIp, decoderPwd),
                        callSequencerManager, decoderPort);
                    serverKeyboardConnection.KeyboardError += OnKeyboardError;
                }

                // Sender, driver, keyboard and selection graph are built anew on every call,
                // because Close disables or disposes the previous ones.
                msgSender = new ServerMsgSender(serverKeyboardConnection, ResponseTimeoutMilliSecs, decoderIp);
                msgSender.SendError += OnKeyboardError;
                var localThreadSecurity =
                    ServiceProvider.GetObject<ILocalThreadSecurity>();
                serverKeyboardConnection.KeyboardDriver = new KeyboardDriver(msgSender, decoderIp, localThreadSecurity);
                keyboard = new IntuiServerKeyboard(new DisplayHandler(msgSender),
                    serverKeyboardConnection.KeyboardDriver, OnLogin, OnLogoff,
                    KeyboardInputTimeout, decoderIp);

                var joystickController = new JoystickModeController(keyboard);
                analog = new AnalogMonitorSelection(keyboard, joystickController, null, monitorService,
                    cameraFinder, localThreadSecurity);

                selection = new AnalogMonitorSelectionProvider(keyboard, analog);
                // Selection and PTZ modes need both the provider and the joystick controller, so
                // they are attached after both exist, and selection mode is entered before the
                // channel is opened.
                joystickController.SelectionMode = new SelectionMode(selection, joystickController);
                joystickController.PtzMode = new PtzMode(keyboard, selection);
                joystickController.EnterSelectionMode();
                // Open only requests transparent data mode; a failure of that request arrives
                // later through KeyboardError.
                serverKeyboardConnection.Open();
            }
        }

        private void OnKeyboardError(object sender, EventArgs e)
        {
            Logger.ErrorFormat("Keyboard '{0}' | Sending message to keyboard device failed", decoderIp);
            // Close(false) sends no exit terminal command over the channel that has just reported
            // an error.
            lock (syncConnectionState)
            {
                Close(false);

                // try reconnecting
                StartTimer();
            }
        }

        /// <summary>
        /// Called by the keyboard on logout and by Close with an empty name, in which case nothing
        /// is logged.
        /// </summary>
        private void OnLogoff(string loginUserName)
        {
            if (!string.IsNullOrEmpty(loginUserName))
            {
                Logger.InfoFormat("Keyboard '{0}' | User '{1}' has logged out", decoderIp, loginUserName);
            }

            // The locker is released only if present and the field is then cleared, so a second
            // call releases nothing.
            var locker = domeLocker;
            if (locker != null)
            {
                domeLockerFactory.ReleaseDomeLocker(locker);
            }
            domeLocker = null;
        }

        /// <summary>
        /// Returning false leaves driver, soft keys and PTZ setup unchanged. On success the driver
        /// gets the new security context, the soft keys get their handler, and the analog selection
        /// is cleared and given a PTZ handler that runs under the same context with a new dome
        /// locker.
        /// </summary>
        private bool OnLogin(string user, string pwd)
        {
            if (!securityContextHandler.Authenticate(user, pwd))
            {
                return false;
            }

            serverKeyboardConnection.KeyboardDriver.SecurityContext = securityContextHandler.SecurityContext;

            new SoftKeyModeController(keyboard).AddMode(new SoftkeyHandler(keyboard, keyboard.SoftKeyDisplay,
                selection));

            // The dome locker is created for the local host address, with the security handler as
            // its credential provider.
            domeLocker = domeLockerFactory.CreateDomeLocker("127.0.0.1", securityContextHandler, null);

            IPTZHandler ptzHandler = new PTZHandler(ServiceProvider.GetObject<IDomeService>("SessionManagedDomeServiceProvider"), ServiceProvider.GetObject<ILogbookWriter>(), domeLocker, null)
            {
                ThreadSecurityContext = securityContextHandler.SecurityContext
            };
            analog.Clear();
            analog.SetPtzHandler(ptzHandler);
            return true;
        }

        public void Dispose()
        {
            // The check outside the lock is only a shortcut; disposed is set inside the lock,
            // where Connect, StartTimer and OnTimerReconnectKeyboard read it.
            if (disposed)
            {
                return;
            }

            lock (syncConnectionState)
            {
                disposed = true;

                if (vcsRcpDevice != null)
                {
                    // Unsubscribing first keeps later decoder state events from calling Connect or
                    // Close during teardown.
                    vcsRcpDevice.ConnectionChangedEvent -= OnDecoderConnectionChanged;
                }

                StopTimer();

                // The default argument sends the exit terminal command before the connection is
                // disposed.
                Close();

                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Tears down in this order: logoff and locker release, message sender, analog selection,
        /// connection, keyboard, then security context. Each step checks for null, so Close can run
        /// more than once or before any Connect.
        /// </summary>
        private void Close(bool sendExitTerminal = true)
        {
            OnLogoff(string.Empty);

            if (msgSender != null)
            {
                msgSender.SendError -= OnKeyboardError;
                msgSender.Disable();
                msgSender = null;
            }

            if (analog != null)
            {
                analog.Clear();
                analog.Leave();
            }

            if (serverKeyboardConnection != null)
            {
                if (sendExitTerminal)
                {
                    serverKeyboardConnection.SendExitTerminalMode();
                }
                serverKeyboardConnection.KeyboardError -= OnKeyboardError;
                serverKeyboardConnection.Dispose();
                serverKeyboardConnection = null;
            }
            
            if (keyboard != null)
            {
                keyboard.Dispose();
                keyboard = null;
            }

            securityContextHandler.Remove();
        }

        private void StartTimer()
        {
            // At most one timer exists at a time, and none is created after disposal.
            if (disposed || reconnectKeyboardTimer != null)
            {
                return;
            }

            Logger.InfoFormat("Keyboard '{0}' | setting up reconnection timer", decoderIp);
            reconnectKeyboardTimer = new Timer(OnTimerReconnectKeyboard);
            // A due time of 15000 ms with an infinite period makes the timer fire exactly once.
            reconnectKeyboardTimer.Change(KeyboardConnectionRetryInterval, Timeout.Infinite);
        }

        private void StopTimer()
        {
            if (reconnectKeyboardTimer == null)
            {
                return;
            }

            Logger.InfoFormat("Keyboard '{0}' | stoping reconnection timer", decoderIp);
            reconnectKeyboardTimer.Change(Timeout.Infinite, Timeout.Infinite);
            reconnectKeyboardTimer.Dispose();
            // Clearing the field lets StartTimer create a new timer next time.
            reconnectKeyboardTimer = null;
        }

        /// <summary>
        /// If the decoder has dropped by the time this fires, nothing happens here; the next change
        /// to Connected calls Connect instead.
        /// </summary>
        private void OnTimerReconnectKeyboard(object sender)
        {
            lock (syncConnectionState)
            {
                StopTimer();

                if (decoderConnectionState == ConnectionState.Connected)
                {
                    Connect();
                }
            }
        }

        /// <summary>
        /// The device is fetched and subscribed to before its state is read, and that state is then
        /// fed through the same handler. Because the field starts at NotConnected, a decoder that
        /// is already connected triggers Connect here.
        /// </summary>
        public void ConnectAsynchronously()
        {
            vcsRcpDevice = vcsDeviceFactory.GetDecoderDevice(decoderId, GetConnectionString(decoderIp, decoderPwd));
            vcsRcpDevice.ConnectionChangedEvent += OnDecoderConnectionChanged;

            lock (syncConnectionState)
            {
                var initialConnectionState = vcsRcpDevice.ConnectionState;
                OnDecoderConnectionChanged(initialConnectionState);
            }
        }

        private void OnDecoderConnectionChanged(ConnectionState currentConnectionState)
        {
            lock (syncConnectionState)
            {
                // Only real changes act. For example, NotConnected to Connected calls Connect,
                // Connected to any other state calls Close(false), and a repeated Connected report
                // does nothing.
                if (decoderConnectionState != currentConnectionState)
                {
                    Logger.InfoFormat(
                        "Keyboard | '{0}' | decoder connection state changed from '{1}' to '{2}'",
                        decoderIp, decoderConnectionState, currentConnectionState);

                    StopTimer();

                    if (currentConnectionState == ConnectionState.Connected)
                    {
                        Connect();
                    }
                    else
                    {
                        Close(false);
                    }
                }

                decoderConnectionState = currentConnectionState;
            }
        }

        /// <summary>
        /// For password P and address A this gives service:P@A; the same string is used for the
        /// decoder device and for the keyboard connection.
        /// </summary>
        private static string GetConnectionString(string ipAddress, string password)
        {
            return "service:" + password + "@" + ipAddress;
        }
    }
}
