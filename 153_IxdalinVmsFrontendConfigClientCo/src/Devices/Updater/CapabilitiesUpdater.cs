/*
 * Runs a capabilities check over the devices found during a ping round, then applies the accepted
 * results when asked. The constructor subscribes to the notifier's ping start and finish events. A
 * ping start that asks for an update resets the round state, builds a view model on the UI
 * dispatcher and subscribes to authentication updates. Each validly authenticated device goes to
 * the first matching per-device updater, and its async result is stored if it allows an update.
 * Progress is reported through DeviceDetected, and DeviceDetectionFinished fires once the ping has
 * finished and no checks are outstanding. All round state is guarded by resultsSync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.RefreshStates;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Refresh;
using Ixdalin.Vms.Frontend.ConfigClient.UiStrings;
using Ixdalin.Vms.Frontend.ConfigClient.Wpf.Styles.Utilities;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Updater
{
    /// <summary>
    /// Allows to update capabilities of a list of devices.
    /// </summary>
    public class CapabilitiesUpdater : ICapabilitiesUpdater
    {
        private readonly IRefreshStatesNotifier refreshStatesNotifier;
        private readonly IRefreshDevicesViewModelFactory refreshDevicesViewModelFactory;
        private readonly Dispatcher dispatcher;
        private readonly List<IDeviceCapabilitiesUpdater> deviceCapabilitiesUpdaters;
        /// <summary>
        /// Guards every round field below, since they are touched both by notifier event handlers
        /// and by continuations of awaited checks.
        /// </summary>
        private readonly object resultsSync = new object();
        /// <summary>
        /// Filled together with updatedCapabilities under the same device Id, and only when a check
        /// allows an update, so every key in updatedCapabilities has a device here; both are
        /// cleared at each ping start.
        /// </summary>
        private readonly Dictionary<Guid, CompositeDeviceDataObject> devices = new Dictionary<Guid, CompositeDeviceDataObject>();
        private readonly Dictionary<Guid, object> updatedCapabilities = new Dictionary<Guid, object>();
        /// <summary>
        /// Checks started in the current round and not yet completed; detection is reported
        /// finished only when this is zero and the ping has finished.
        /// </summary>
        private int numberOfNotCompletedRequests;
        private bool isPingFinished;
        private bool isCancellationRequested;
        private bool isFirstDeviceRetrieved;
        /// <summary>
        /// Incremented at each ping start and captured by each check, so a check begun in round 3
        /// whose result arrives after a new ping made it round 4 finds 3 != 4 and is discarded.
        /// </summary>
        private int pingRound;
        /// <summary>
        /// Replaced on the UI thread at each ping start and read when the dialog is shown.
        /// </summary>
        private object viewModel;

        /// <summary>
        /// The default opens a modal window owned by the main form (or a zero handle), 750 wide
        /// with height fitted to content; the owner is looked up here again rather than taken from
        /// the handle argument.
        /// </summary>
        internal Action<object, IntPtr> ShowDialog { get; set; } = (viewmodelArg, handle) =>
        {
            var dialogWindow = WinFormsIntegration.CreateWindow(
                viewmodelArg, GuiHost.Application?.MainForm?.Handle ?? IntPtr.Zero);
            dialogWindow.Title = CommonWpf.UpdateDeviceCapabilitiesWindowTitle;
            dialogWindow.ResizeMode = System.Windows.ResizeMode.NoResize;
            dialogWindow.SizeToContent = System.Windows.SizeToContent.Height;
            dialogWindow.Width = 750;
            dialogWindow.IsMinimizeEnabled = false;

            // Blocks until the window closes; it is reached through dispatcher.InvokeAsync, so the
            // check that triggered it is not held up.
            dialogWindow.ShowDialog();
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="CapabilitiesUpdater"/> class.
        /// </summary>
        /// <param name="refreshStatesNotifier">The state change notifier.</param>
        /// <param name="refreshDevicesViewModelFactory">The refresh devices view model factory.</param>
        /// <param name="deviceCapabilitiesUpdaters">The list device capabilities updaters.</param>
        /// <param name="dispatcher">The UI dispatcher.</param>
        public CapabilitiesUpdater(IRefreshStatesNotifier refreshStatesNotifier,
            IRefreshDevicesViewModelFactory refreshDevicesViewModelFactory,
            List<IDeviceCapabilitiesUpdater> deviceCapabilitiesUpdaters,
            Dispatcher dispatcher)
        {
            ArgumentGuard.VerifyNullObject(refreshStatesNotifier, nameof(refreshStatesNotifier));
            ArgumentGuard.VerifyNullObject(refreshDevicesViewModelFactory, nameof(refreshDevicesViewModelFactory));
            ArgumentGuard.VerifyNullObject(deviceCapabilitiesUpdaters, nameof(deviceCapabilitiesUpdaters));
            ArgumentGuard.VerifyNullObject(dispatcher, nameof(dispatcher));

            this.refreshStatesNotifier = refreshStatesNotifier;
            this.refreshDevicesViewModelFactory = refreshDevicesViewModelFactory;
            this.deviceCapabilitiesUpdaters = deviceCapabilitiesUpdaters;
            this.dispatcher = dispatcher;

            // The instance reacts to pings as soon as it is constructed, with no separate start
            // call needed.
            StartActivity();
        }

        /// <inheritdoc />
        public event EventHandler<DeviceDetectionFinishedEventArgs> DeviceDetectionFinished;
        
        /// <inheritdoc />
        public event EventHandler<DeviceDetectedEventArgs> DeviceDetected;
        
        /// <inheritdoc />
        public event EventHandler<DeviceDetectionStartedEventArgs> DeviceDetectionStarted;

        /// <inheritdoc />
        public void UpdateCapabilities()
        {
            // Holding the lock keeps a completing check from adding to the dictionaries while they
            // are enumerated.
            lock (resultsSync)
            {
                // Once the check was cancelled, stored results are not applied.
                if (isCancellationRequested)
                {
                    return;
                }

                foreach (KeyValuePair<Guid, object> updatedCapability in updatedCapabilities)
                {
                    Guid uuid = updatedCapability.Key;
                    object deviceCapabilities = updatedCapability.Value;
                    // The indexer finds the device because both dictionaries are filled in the
                    // same step.
                    CompositeDeviceDataObject device = devices[uuid];
                    GetDeviceCapabilitiesUpdaterForDevice(device).UpdateCapabilities(device, deviceCapabilities);
                }
            }
        }

        /// <inheritdoc />
        public void CancelCapabilitiesCheck()
        {
            lock (resultsSync)
            {
                // Stops new checks for this round; checks already running see the flag and drop
                // their results, and OnPingFinished then skips the finished event.
                refreshStatesNotifier.AuthenticationStateUpdated -= OnAuthenticationStateUpdated;
                isCancellationRequested = true;
            }
        }

        /// <inheritdoc />
        public void StartActivity()
        {
            // avoid multiple event handler registration
            StopActivity();

            // Only ping events are subscribed here; the authentication subscription is added per
            // round in OnPingStarted.
            refreshStatesNotifier.PingStarted += OnPingStarted;
            refreshStatesNotifier.PingFinished += OnPingFinished;
        }

        /// <inheritdoc />
        public void StopActivity()
        {
            refreshStatesNotifier.PingStarted -= OnPingStarted;
            refreshStatesNotifier.PingFinished -= OnPingFinished;
            // Removing it here also stops new checks if activity is stopped mid-round.
            refreshStatesNotifier.AuthenticationStateUpdated -= OnAuthenticationStateUpdated;
        }

        private void OnPingStarted(object sender, PingStartedEventArgs e)
        {
            // A ping that asks for no update leaves the round state and subscriptions untouched.
            if (!e.ShouldTriggerCapabilitiesUpdate)
            {
                return;
            }

            lock (resultsSync)
            {
                // The view model is created synchronously on the UI thread, so it exists before
                // any later InvokeAsync shows the dialog with it.
                // Passed as Delegate: Mono's WindowsBase has no Invoke(Action), and the method would not even compile
                // (JIT) there for a ping that asks for no capabilities.
                dispatcher.Invoke((Delegate)new Action(
                    () => { viewModel = refreshDevicesViewModelFactory.CreateRefreshDevicesViewModel(this); }));

                DeviceDetectionStarted?.Invoke(this, new DeviceDetectionStartedEventArgs(e.DeviceCount));

                // Starting a new round makes results from checks still running in the previous one
                // be dropped.
                pingRound++;
                isPingFinished = false;
                isCancellationRequested = false;
                isFirstDeviceRetrieved = false;
                numberOfNotCompletedRequests = 0;
                devices.Clear();
                updatedCapabilities.Clear();

                // Removed again when the ping finishes, on cancellation or in StopActivity.
                refreshStatesNotifier.AuthenticationStateUpdated += OnAuthenticationStateUpdated;
            }
        }

        private void OnAuthenticationStateUpdated(object sender, AuthenticationStateUpdatedEventArgs e)
        {
            lock (resultsSync)
            {
                if (isCancellationRequested)
                {
                    return;
                }
            }

            // Devices that are not validly authenticated, or that no updater accepts, still raise
            // DeviceDetected, with empty arguments.
            if (e.AuthenticationState == ObjectRepository.Packages.Vms.AuthenticationState.Valid)
            {
                var capabilitiesUpdater = GetDeviceCapabilitiesUpdaterForDevice(e.DeviceDataObject);
                if (capabilitiesUpdater != null)
                {
                    CheckCapabilitiesAsyncVoid(capabilitiesUpdater, e.DeviceDataObject);
                }
                else
                {
                    OnDeviceDetected(DeviceDetectedEventArgs.Empty);
                }
            }
            else
            {
                OnDeviceDetected(DeviceDetectedEventArgs.Empty);
            }
        }

        private IDeviceCapabilitiesUpdater GetDeviceCapabilitiesUpdaterForDevice(ObjectRepository.DataObject deviceDataObject)
        {
            // Takes the first updater in list order whose WorksWith accepts the object, or null if
            // none does.
            return deviceCapabilitiesUpdaters.FirstOrDefault(u => u.WorksWith(deviceDataObject));
        }

        private void OnDeviceDetected(DeviceDetectedEventArgs device)
        {
            DeviceDetected?.Invoke(this, device);
        }

        private void OnPingFinished(object sender, EventArgs e)
        {
            lock (resultsSync)
            {
                // Set even when cancelled, but in that case no finished event is raised.
                isPingFinished = true;

                if (isCancellationRequested)
                {
                    return;
                }

                refreshStatesNotifier.AuthenticationStateUpdated -= OnAuthenticationStateUpdated;
            }

            // Raises the finished event only if no checks are pending; otherwise the last check to
            // complete raises it. With two pending, the first completion leaves the count at 1 and
            // no event, and the second brings it to 0 and raises it.
            OnDeviceDetectionFinished();
        }

        /// <summary>
        /// async void: exceptions from the check are caught here, as no caller observes them. The counter is
        /// incremented before awaiting so that a ping finishing meanwhile does not report
        /// completion too early.
        /// </summary>
        private async void CheckCapabilitiesAsyncVoid(IDeviceCapabilitiesUpdater deviceCapabilitiesUpdater, ObjectRepository.DataObject deviceDataObject)
        {
            int round;
            lock (resultsSync)
            {
                // The round is captured so the result can be matched to it after the await.
                round = pingRound;
                numberOfNotCompletedRequests++;
                if (!isFirstDeviceRetrieved)
                {
                    // The dialog is queued once per round, when the first check starts, using the
                    // view model created at ping start.
                    dispatcher.InvokeAsync(InvokeShowDialogAction);
                    isFirstDeviceRetrieved = true;
                }
            }

            var device = deviceDataObject as CompositeDeviceDataObject;
            System.Threading.Tasks.Task<CapabilitiesCheckResult> resultTask;

            try
            {
                // The call sits inside the try, so both a synchronous throw and a faulted task end
                // in the catch.
                resultTask = deviceCapabilitiesUpdater.CheckCapabilitiesAsync(device);
                await resultTask;
            }
            catch (Exception)
            {
                lock (resultsSync)
                {
                    // A failure after cancellation or from an older round is ignored.
                    if (isCancellationRequested || round != pingRound)
                    {
                        return;
                    }

                    // A failed check still counts as a detected device, with empty arguments, and
                    // completes its request.
                    OnDeviceDetected(DeviceDetectedEventArgs.Empty);
                    numberOfNotCompletedRequests--;
                }

                // May raise the finished event if this was the last outstanding check.
                OnDeviceDetectionFinished();
                return;
            }

            lock (resultsSync)
            {
                if (isCancellationRequested)
                {
                    return;
                }

                // Results of a check started in an earlier ping round are dropped.
                if (round != pingRound)
                {
                    return;
                }

                var connectable = device as ObjectRepository.Packages.VideoSDK.VideoSDKConnectable;
                var deviceEventArgs = DeviceDetectedEventArgs.Empty;
                // Only results that allow an update are stored and reported with a device model;
                // otherwise empty arguments are reported.
                if (resultTask.Result.CanUpdateCapabilities)
                {
                    devices.Add(device.Id, device);
                    updatedCapabilities.Add(device.Id, resultTask.Result.Capabilities);
                    deviceEventArgs = new DeviceDetectedEventArgs(
                        new DeviceModel(device.DisplayName, device.DeviceTypeDisplayName, connectable?.NetworkAddress),
                        resultTask.Result.CanUpdateCapabilities);
                }
                // Each check completing in its own, uncancelled round raises exactly one
                // DeviceDetected.
                OnDeviceDetected(deviceEventArgs);

                numberOfNotCompletedRequests--;
            }

            OnDeviceDetectionFinished();
        }

        private void OnDeviceDetectionFinished()
        {
            lock (resultsSync)
            {
                if (isPingFinished && numberOfNotCompletedRequests == 0)
                {
                    // The argument tells whether any device has stored capabilities, that is,
                    // whether UpdateCapabilities would apply anything.
                    DeviceDetectionFinished?.Invoke(this, new DeviceDetectionFinishedEventArgs(updatedCapabilities.Any()));
                }
            }
        }

        private void InvokeShowDialogAction()
        {
            // Runs on the UI thread, queued through dispatcher.InvokeAsync.
            ShowDialog(viewModel, GuiHost.Application?.MainForm?.Handle ?? IntPtr.Zero);
        }
    }
}
