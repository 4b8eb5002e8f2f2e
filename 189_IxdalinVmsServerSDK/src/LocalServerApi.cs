namespace Ixdalin.Vms.ServerSDK
{
    using Ixdalin.Vms.SDK;
    using Ixdalin.Vms.SDK.Internal.ManagersServer;
    using log4net;
    using System;

    /// <summary>
    /// The API funnels the data for the managers.
    /// </summary>
    public class LocalServerApi : IServerApi, IDisposable
    {
        #region Private fields

        /// <summary>
        /// Is set to true if all managed and unmanaged resources have been disposed.
        /// </summary>
        private bool disposed;

        #region Logger

        /// <summary>
        /// This logger is used only by RemoveAllReceiver, to record receiver cleanup failures.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(LocalServerApi));

        #endregion //Logger

        #endregion //Private fields

        #region CCtor

        /// <summary>
        /// Arguments are stored as given, with no null checks, so any manager property can return
        /// null. Each property is get-only and set only here, so the set of managers is fixed for
        /// the life of the instance.
        /// </summary>
        internal LocalServerApi(
            IAlarmManager alarmManager,
            IVirtualInputManager virtualInputManager,
            IInputManager inputManager,
            IRelayManager relayManager,
            IRecorderManager recorderManager,
            ILogbook logbook,
            IAnalogMonitorManager analogMonitorManager,
            IDecoderManager decoderManager,
            ICompoundEventManager compoundEventManager,
            ISequenceManager sequenceManager,
            IMatrixManager matrixManager,
            ICameraManager cameraManager,
            IDomeCameraManager domeCameraManager,
            IScheduleManager scheduleManager,
            IEventManager eventManager,
            IDeviceManager deviceManager,
            ISendManager sendManager,
            IConfigurationManager configurationManager,
            ISystemTimeManager systemTimeManager,
            IAlarmConfigurationManager alarmConfigurationManager,
            ILicenseChecker licenseChecker,
            IIntrusionPanelAreaManager intrusionPanelAreaManager,
            IIntrusionPanelDoorManager intrusionPanelDoorManager,
            IIntrusionPanelPointManager intrusionPanelPointManager,
            IAccessSystemDoorManager accessSystemDoorManager,
            IAccessSystemReaderManager accessSystemReaderManager,
            IServerInformationManager serverInformationManager,
            IStorageManager storageManager)
        {
            this.VirtualInputManager = virtualInputManager;
            this.AlarmManager = alarmManager;
            this.InputManager = inputManager;
            this.RelayManager = relayManager;
            this.RecorderManager = recorderManager;
            this.Logbook = logbook;
            this.AnalogMonitorManager = analogMonitorManager;
            this.DecoderManager = decoderManager;
            this.CompoundEventManager = compoundEventManager;
            this.SequenceManager = sequenceManager;
            this.MatrixManager = matrixManager;
            this.CameraManager = cameraManager;
            this.DomeCameraManager = domeCameraManager;
            this.ScheduleManager = scheduleManager;
            this.EventManager = eventManager;
            this.DeviceManager = deviceManager;
            this.SendManager = sendManager;
            this.ConfigurationManager = configurationManager;
            this.SystemTimeManager = systemTimeManager;
            this.AlarmConfigurationManager = alarmConfigurationManager;
            this.LicenseChecker = licenseChecker;

            this.IntrusionPanelAreaManager = intrusionPanelAreaManager;
            this.IntrusionPanelDoorManager = intrusionPanelDoorManager;
            this.IntrusionPanelPointManager = intrusionPanelPointManager;

            this.AccessSystemDoorManager = accessSystemDoorManager;
            this.AccessSystemReaderManager = accessSystemReaderManager;
            this.ServerInformationManager = serverInformationManager;
            this.StorageManager = storageManager;
        }
        #endregion //CCtor

        #region IServerApi Members

        /// <summary>
        /// Gets the device manager.
        /// </summary>
        /// <value>The device manager.</value>
        public IDeviceManager DeviceManager { get; }

        /// <summary>
        /// Gets the camera manager.
        /// </summary>
        /// <value>The camera manager.</value>
        public ICameraManager CameraManager { get; }

        /// <summary>
        /// Gets the dome camera manager.
        /// </summary>
        public IDomeCameraManager DomeCameraManager { get; }

        /// <summary>
        /// Gets the input manager.
        /// </summary>
        /// <value>The input manager.</value>
        public IInputManager InputManager { get; }

        /// <summary>
        /// Gets the virtual input manager.
        /// </summary>
        /// <value>The virtual input manager.</value>
        public IVirtualInputManager VirtualInputManager { get; }

        /// <summary>
        /// Gets the relay manager.
        /// </summary>
        /// <value>The relay manager.</value>
        public IRelayManager RelayManager { get; }

        /// <summary>
        /// Gets the decoder manager.
        /// </summary>
        /// <value>The decoder manager.</value>
        public IDecoderManager DecoderManager { get; }

        /// <summary>
        /// Gets the sequence manager.
        /// </summary>
        /// <value>The sequence manager.</value>
        public ISequenceManager SequenceManager { get; }

        /// <summary>
        /// Gets the analog monitor manager.
        /// </summary>
        /// <value>The analog monitor manager.</value>
        public IAnalogMonitorManager AnalogMonitorManager { get; }

        /// <summary>
        /// Gets the recorder manager.
        /// </summary>
        /// <value>The recorder manager.</value>
        public IRecorderManager RecorderManager { get; }

        /// <summary>
        /// Gets the compound event manager.
        /// </summary>
        /// <value>The compound event manager.</value>
        public ICompoundEventManager CompoundEventManager { get; }

        /// <summary>
        /// Gets the schedule manager.
        /// </summary>
        /// <value>The schedule manager.</value>
        public IScheduleManager ScheduleManager { get; }

        /// <summary>
        /// Gets the matrix manager.
        /// </summary>
        /// <value>The matrix manager.</value>
        public IMatrixManager MatrixManager { get; }

        /// <summary>
        /// Gets the logbook.
        /// </summary>
        /// <value>The logbook.</value>
        public ILogbook Logbook { get; }

        /// <summary>
        /// Gets the send manager.
        /// </summary>
        /// <value>The send manager.</value>
        public ISendManager SendManager { get; }

        /// <summary>
        /// Gets the alarm manager.
        /// </summary>
        /// <value>The alarm manager.</value>
        public IAlarmManager AlarmManager { get; }

        /// <summary>
        /// Gets the alarm configuration manager.
        /// </summary>
        /// <value>The alarm configuration manager.</value>
        public IAlarmConfigurationManager AlarmConfigurationManager { get; }

        /// <summary>
        /// Gets the event manager.
        /// </summary>
        /// <value>The event manager.</value>
        public IEventManager EventManager { get; }

        /// <summary>
        /// Gets the license checker.
        /// </summary>
        /// <value>The license checker.</value>
        [Obsolete("This property will be removed in a future version.")]
        public ILicenseChecker LicenseChecker { get; }

        /// <summary>
        /// Gets the system time manager.
        /// </summary>
        /// <value>The system time manager.</value>
        public ISystemTimeManager SystemTimeManager { get; }

        /// <summary>
        /// Gets the configuration manager.
        /// </summary>
        /// <value>The configuration manager.</value>
        public IConfigurationManager ConfigurationManager { get; }

        /// <summary>
        /// Gets the intrusion panel area manager.
        /// </summary>
        /// <value>The intrusion panel area manager.</value>
        public IIntrusionPanelAreaManager IntrusionPanelAreaManager { get; }

        /// <summary>
        /// Gets the intrusion panel door manager.
        /// </summary>
        /// <value>The intrusion panel door manager.</value>
        public IIntrusionPanelDoorManager IntrusionPanelDoorManager { get; }

        /// <summary>
        /// Gets the intrusion panel point manager.
        /// </summary>
        /// <value>The intrusion panel point manager.</value>
        public IIntrusionPanelPointManager IntrusionPanelPointManager { get; }

        /// <summary>
        /// Gets the AccessSystemDoorManager.
        /// </summary>
        /// <value>The access system door manager.</value>
        public IAccessSystemDoorManager AccessSystemDoorManager { get; }

        /// <summary>
        /// Gets the AccessSystemReaderManager.
        /// </summary>
        /// <value>The access system reader manager.</value>
        public IAccessSystemReaderManager AccessSystemReaderManager { get; }

        /// <summary>
        /// Gets the ServerInformationManager.
        /// </summary>
        public IServerInformationManager ServerInformationManager { get; }

        /// <summary>
        /// Gets the StorageManager.
        /// </summary>
        public IStorageManager StorageManager { get; }

        #endregion //IServerApi Members

        #region Public functions

        /// <summary>
        /// Removes all receiver.
        /// </summary>
        public void RemoveAllReceiver()
        {
            // Each manager is handled in its own try block, so a failure on AlarmManager still
            // lets EventManager be cleared.
            try
            {
                // The as cast yields null when the manager does not implement IReceiverController.
                // The call below then throws, and the catch logs that like any other failure.
                var receiverController = AlarmManager as IReceiverController;

                receiverController.UnregisterAllReceivers();
            }
            catch (Exception e)
            {
                // Only the exception message is logged and nothing is rethrown, so callers never
                // learn whether unregistering succeeded.
                Logger.ErrorFormat("remove all receivers from AlarmManager failed. {0}", e.Message);
            }

            try
            {
                var receiverController = EventManager as IReceiverController;

                receiverController.UnregisterAllReceivers();
            }
            catch (Exception e)
            {
                Logger.ErrorFormat("remove all receivers from EventManager failed. {0}", e.Message);
            }
        }

        #endregion //Public functions

        #region Implementation of IDisposable
        /// <summary>
        /// Gets called to performs application-defined tasks associated with freeing, releasing, 
        /// or resetting managed and unmanaged resources by calling Dispose(true) and passes true.
        /// </summary>
        /// <remarks>
        /// Do not make the client <see cref="IDisposable.Dispose"/> method virtual.
        /// A derived class should not be able to override this method.
        /// </remarks>
        /// <seealso cref="Dispose(bool)"/>
        public void Dispose()
        {
            // Don't change this code, put cleanup code in Dispose(bool disposing) below.
            Dispose(true);
            // If a derived class declares a finalizer, this keeps it from running Dispose(false)
            // on an object that is already disposed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This method will dispose the logbook and the camera managers.
        /// </summary>
        /// <param name="disposing">
        /// controls whether unmanaged resources are released.
        /// true when called from Dispose() method, false when called from Finalize()
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (disposed) return;

            // Of all the managers, only the logbook, camera and dome camera managers are released
            // here, and only if they implement IDisposable. The others are not disposed by this
            // class. An exception from one Dispose skips the ones after it and propagates. The
            // finally block still marks the instance disposed, so a second call does not retry.
            try
            {
                // If disposing equals true, dispose only all managed resources.
                if (disposing)
                {
                    (Logbook as IDisposable)?.Dispose();

                    (CameraManager as IDisposable)?.Dispose();
                    (DomeCameraManager as IDisposable)?.Dispose();
                }
            }
            finally
            {
                // Note disposing has been done.
                disposed = true;
            }
        }

        #endregion //Implementation of IDisposable
    }
}
