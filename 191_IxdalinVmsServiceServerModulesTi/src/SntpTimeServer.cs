using log4net;
using log4net.Core;
using Microsoft.Win32;
using System;
using System.Management;
using System.Threading;
using Ixdalin.Vms.Server;

namespace Ixdalin.Vms.Service.Server.Modules.TimeService
{
    /// <summary>
    /// NTP server accessing the MS implementation.
    /// </summary>
    class SntpTimeServer : ITimeServer
    {
        /// <summary>
        /// StartService and StopService report success through ReturnValue 0; any other code is
        /// treated as a failure and logged as is.
        /// </summary>
        const uint WMI_SUCCESS = 0;

        static readonly ILog logger = LogManager.GetLogger(typeof(SntpTimeServer));

        readonly IEventManagerLocal eventManagerLocal;
        /// <summary>
        /// A single interval drives every registry check; it is passed as the wait timeout, so each
        /// expiry runs one check.
        /// </summary>
        readonly TimeSpan checkSettingsInterval;
        ManagementObject wmiService;
        RegisteredWaitHandle registeredWait;
        /// <summary>
        /// Stays unsignalled while the checker runs; Stop signals it so the registered wait ends.
        /// </summary>
        ManualResetEvent stopEvent = new ManualResetEvent(false);

        public SntpTimeServer(IEventManagerLocal eventManagerLocal, int checkSettingsIntervalInMinutes)
        {
            this.eventManagerLocal = eventManagerLocal;
            checkSettingsInterval = TimeSpan.FromMinutes(checkSettingsIntervalInMinutes);
        }

        #region Public methods (ITimeServer)

        /// <summary>
        /// Steps run in order: access, examine start mode, configure, start, then schedule the
        /// checker. Only a failed access ends early, so one failed later step still lets the others
        /// run. Any failure raises one system warning, and the WMI object is always released at the
        /// end.
        /// </summary>
        public void Start()
        {
            bool errorOccurred = false;
            try
            {
                // Without the WMI object no later step can run, so this failure returns before the
                // checker is scheduled.
                if (!AccessSntpService())
                {
                    logger.ErrorFormat("Cannot access SNTP time protocol. Please manually set microsoft service 'Windows Time' ('W32Time') to automatic start mode.");
                    errorOccurred = true;
                    return;
                }

                if (!ExamineSntpServiceStartupConfiguration())
                {
                    logger.ErrorFormat("Cannot examine SNTP time protocol. Is the microsoft service 'Windows Time' ('W32Time') installed and enabled ?");
                    errorOccurred = true;
                }
                // Configuring may stop the service so changed registry values load, so it has to
                // come before StartSntpService, which starts it again.
                if (!ConfigureSntpService())
                {
                    logger.WarnFormat("Cannot configure SNTP time protocol. Unable to access registry. SNTP protocol might not work correctly.");
                    errorOccurred = true;
                }
                if (!StartSntpService())
                {
                    logger.ErrorFormat("Cannot start SNTP time protocol. Unable to start microsoft service 'Windows Time' ('W32Time').");
                    errorOccurred = true;
                }

                // Scheduled even when earlier steps failed, so a wrong setting keeps raising
                // warnings later.
                RunSynchronizationTypeChecker();
            }
            catch (Exception ex)
            {
                errorOccurred = true;
                logger.ErrorFormat("Cannot start SNTP time server (unexpected error). Please manually set microsoft service 'Windows Time' ('W32Time') to automatic start mode.");
                if (logger.IsDebugEnabled)
                {
                    logger.Debug(ex.Message);
                    logger.Debug(ex.StackTrace);
                }
            }
            finally
            {
                if (errorOccurred)
                {
                    eventManagerLocal.SendSystemWarning(Resource.AutomaticTimeSynchronizationError);
                }

                // The WMI object is only needed during Start; the periodic check reads the
                // registry and never uses it.
                DisposeSntpServiceAccess();
            }
        }

        void RunSynchronizationTypeChecker()
        {
            stopEvent.Reset();
            // executeOnlyOnce is false, so the callback runs again after every interval until
            // stopEvent is signalled.
            registeredWait = ThreadPool.RegisterWaitForSingleObject(
                stopEvent,
                new WaitOrTimerCallback(CheckSynchronizationType),
                null,
                checkSettingsInterval,
                false);
        }

        /// <summary>
        /// timedOut is false only when stopEvent was signalled; the wait is then unregistered and
        /// no check runs.
        /// </summary>
        void CheckSynchronizationType(object state, bool timedOut)
        {
            if (!timedOut)
            {
                registeredWait.Unregister(null);
                return;
            }

            // Registry values that cannot be read are skipped and raise no warning; only values
            // that are read and wrong count.
            bool errorOccurred = false;
            var registry = new RegistryAccess(Registry.LocalMachine);
            try
            {
                string type = string.Empty;
                if (registry.Read<string>(@"SYSTEM\CurrentControlSet\Services\W32Time\Parameters", "Type", out type))
                {
                    // Valid values from root\Parameters\Type: NoSync, NTP, NT5DS, AllSync
                    if (string.IsNullOrEmpty(type) || type.Equals("NoSync"))
                    {
                        logger.Warn("Timeserver registry value 'SYSTEM\\CurrentControlSet\\Services\\W32Time\\Parameters\\Type' has wrong value '" + type + "'. Should be NTP or AllSync");
                        errorOccurred = true;
                    }
                }

                // 5 matches the value ConfigureSntpService writes.
                int announceFlags = 0;
                if (registry.Read<int>(@"SYSTEM\CurrentControlSet\Services\W32Time\Config\", "AnnounceFlags", out announceFlags))
                {
                    if (announceFlags != 5)
                    {
                        logger.Warn("Timeserver registry value 'SYSTEM\\CurrentControlSet\\Services\\W32Time\\Config\\AnnounceFlags' has wrong value '" + announceFlags + "'. Should be 5.");
                        errorOccurred = true;
                    }
                }

                int ntpEnabled = 0;
                if (registry.Read<int>(@"SYSTEM\CurrentControlSet\Services\W32Time\TimeProviders\NtpServer", "Enabled", out ntpEnabled))
                {
                    if (ntpEnabled != 1)
                    {
                        logger.Warn("Timeserver registry value 'SYSTEM\\CurrentControlSet\\Services\\W32Time\\TimeProviders\\NtpServer\\Enabled' has wrong value '" + ntpEnabled + "'. Should be 1.");
                        errorOccurred = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // This text names only the Type value, but an exception from any of the three
                // reads lands here and raises no system warning.
                logger.Warn("Cannot read registry value 'SYSTEM\\CurrentControlSet\\Services\\W32Time\\Parameters\\Type'.", ex);
            }
            finally
            {
                if (errorOccurred)
                {
                    eventManagerLocal.SendSystemWarning(Resource.AutomaticTimeSynchronizationError);
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns false only when the W32Time service is missing; a failed scope.Connect throws to
        /// Start's catch instead.
        /// </summary>
        bool AccessSntpService()
        {
            ConnectionOptions conn = new ConnectionOptions();
            conn.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope scope = new ManagementScope(@"root\CIMV2", conn);
            scope.Connect();

            // To find the path to the service point to https://msdn.microsoft.com/en-us/library/windows/desktop/aa394418.aspx
            // and use the Name property in the 'object path' examples.
            wmiService = new ManagementObject(@"Win32_Service.Name='W32Time'");
            try
            {
                // Reading a property will throw an exception if there is no such service available.
                object pathName = wmiService.GetPropertyValue("PathName");
            }
            catch
            {
                logger.Error("The Windows service 'Windows Time' ('W32Time') is not installed.");
                return false;
            }
            return true;
        }

        void DisposeSntpServiceAccess()
        {
            if (wmiService != null)
            {
                wmiService.Dispose();
            }
            wmiService = null;
        }

        #region SNTP service state/config verification and preparation

        /// <summary>
        /// Determine state and set state of microsoft windows service 'Time', since windows
        /// versions before Win8 does disable the service by default and windows 2003 prevent
        /// to start services w/ startupMode=Disabled.
        /// </summary>
        bool ExamineSntpServiceStartupConfiguration()
        {
            try
            {
                string startMode = (string)wmiService.GetPropertyValue("StartMode");
                // A disabled service is only logged here and still returns true; the failure then
                // shows up in StartSntpService.
                if (startMode == "Disabled")
                {
                    logger.Error("The Windows service 'Windows Time' ('W32Time') startup mode is 'disabled'. Cannot start SNTP time server.");
                }
                else if (startMode != "Auto")
                {
                    logger.InfoFormat("The Windows service 'Windows Time' ('W32Time') startup mode is '{0}'.", startMode);
                }
            }
            catch (Exception ex)
            {
                logger.Error("Start mode and state of the Windows service 'Windows Time' ('W32Time') could not be verified (unexpected error during verification).");
                if (logger.IsDebugEnabled)
                {
                    logger.Debug(ex.Message);
                    logger.Debug(ex.StackTrace);
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// Configure microsoft windows service 'W32Time' to work as SNTP server. Restart the service
        /// when parameters are able to be changed.
        /// </summary>
        /// <returns>
        /// Returns true when operation is successful, otherwise false.
        /// </returns>
        bool ConfigureSntpService()
        {
            try
            {
                // The single '|' evaluates all three calls, so every value is checked and fixed;
                // '||' would stop after the first change.
                bool registryChanged =
                    // Set to 5 - instructs the Windows Time service to always treat itself as a trusted time source.
                    CheckRegistryValue(Registry.LocalMachine, @"SYSTEM\CurrentControlSet\Services\W32Time\Config\", "AnnounceFlags", (current) => current == 5, 5) |
                    // At server startup, a port that listens for NTP data is opened. By default, the value is 0.
                    CheckRegistryValue(Registry.LocalMachine, @"SYSTEM\CurrentControlSet\Services\W32Time\TimeProviders\NtpServer", "Enabled", (current) => current == 1, 1) |
                    // Specifies the source of time information.
                    // If the value of the Type entry is NTP, use the NTPServer entry to specify the source.
                    // If the value is NoSync, the computer does not synchronize with other sources.
                    // If the value is NT5DS, the computer synchronizes through the time hierarchy that is in effect.
                    // If the value is AllSync, the computer uses all available synchronization mechanisms.
                    // AnnounceFlags registry value descriptors: https://technet.microsoft.com/en-us/library/cc773263(v=ws.10).aspx
                    CheckRegistryValue(Registry.LocalMachine, @"SYSTEM\CurrentControlSet\Services\W32Time\Parameters", "Type", (current) => !current.Equals("NoSync"), "NTP");

                // When nothing changed, a running service is left running and is not restarted.
                if (registryChanged)
                {
                    // w32time service must be stopped, since the config-file (registry-values) are loaded on startup.
                    logger.Info("Service parameters for 'Windows Time' ('W32Time') were changed. This service will be restarted now.");
                    // Only the stop is done here; StartSntpService brings the service back with
                    // the new values.
                    if (!StopSntpService())
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("Service configuration of the Windows service 'Windows Time' ('W32Time') could not be verified/set (unexpected error during service parameter access).");
                if (logger.IsDebugEnabled)
                {
                    logger.Debug(ex.Message);
                    logger.Debug(ex.StackTrace);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check registry-value and set desired value, if validation of current value fails.
        /// </summary>
        /// <typeparam name="T">Type of the registry key to check.</typeparam>
        /// <param name="rootKey">Registry root key.</param>
        /// <param name="path">Path in registry.</param>
        /// <param name="key">Name of the registry value.</param>
        /// <param name="validatorFunc">Function to validate value.</param>
        /// <param name="desiredValue">Desired value, set when current value is not valid. Backup-value is put into registry.</param>
        static bool CheckRegistryValue<T>(RegistryKey rootKey, string path, string key, Func<T, bool> validatorFunc, T desiredValue)
        {
            bool changed = false;
            bool readValueFailed = false;
            // For example, AnnounceFlags is backed up as AnnounceFlags_GARTEVO_BUP in the same
            // key.
            var backupKey = key + "_GARTEVO_BUP";
            var registry = new RegistryAccess(rootKey);
            T current;
            if (!registry.Read<T>(path, key, out current))
            {
                logger.DebugFormat("Cannot read registry value '{0}{1}'.", path, key);
                readValueFailed = true;
            }

            // A value that cannot be read counts as invalid and is overwritten with desiredValue,
            // but no backup is written because there is nothing to copy.
            if (readValueFailed || !validatorFunc(current))
            {
                changed = true;
                if (!readValueFailed)
                {
                    registry.Write<T>(path, backupKey, current);
                    if (logger.IsDebugEnabled)
                    {
                        logger.DebugFormat("Backuped timeserver registry value '{0}{1}' ('{2}') to '{3}'.", path, key, current, backupKey);
                    }
                }

                registry.Write<T>(path, key, desiredValue);
                logger.InfoFormat("Setting timeserver registry value '{0}{1}' to '{2}'.", path, key, desiredValue);
            }
            return changed;
        }
        #endregion

        #region Microsoft windows 'Time' (w32time) service control

        /// <summary>
        /// Start the windows 'Time' (w32time) service (used as SNTP server) and test state.
        /// </summary>
        /// <returns>
        /// Returns true when operation is successful, otherwise false.
        /// </returns>
        bool StartSntpService()
        {
            UInt32 result;
            try
            {
                string state = (string)wmiService.GetPropertyValue("State");
                // Any state other than Running, Stopping included, triggers StartService.
                if (state != "Running")
                {
                    logger.InfoFormat("The Windows service 'Windows Time' ('W32Time') is not running (but '{0}'). Starting service ...", state);
                    ManagementBaseObject startOutParams = wmiService.InvokeMethod("StartService", null, null);
                    result = ((UInt32)startOutParams.Properties["ReturnValue"].Value);
                    if (result != WMI_SUCCESS)
                    {
                        logger.ErrorFormat("Starting the Windows service 'Windows Time' ('W32Time') failed with the result code: '{0}'", result);
                        return false;
                    }

                    if (logger.IsDebugEnabled)
                    {
                        logger.Debug("The Windows service 'Windows Time' ('W32Time') was started successfully.");
                    }
                }
                else if (logger.IsDebugEnabled)
                {
                    logger.Debug("The Windows service 'Windows Time' ('W32Time') is running.");
                }
            }
            catch (Exception ex)
            {
                logger.Error("Starting the Windows service 'Windows Time' ('W32Time') failed (unexpected error while examining the running-state or while starting the service).");
                if (logger.IsDebugEnabled)
                {
                    logger.Debug(ex.Message);
                    logger.Debug(ex.StackTrace);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stop the windows 'Time' (w32time) service (used as SNTP server) and test state.
        /// </summary>
        /// <returns>
        /// Returns true when operation is successful, otherwise false.
        /// </returns>
        bool StopSntpService()
        {
            UInt32 result;
            try
            {
                string state = (string)wmiService.GetPropertyValue("State");
                // Only a Running service is stopped; other states return true without waiting for
                // Stopped.
                if (state == "Running")
                {
                    ManagementBaseObject stopOutParams = wmiService.InvokeMethod("StopService", null, null);
                    result = ((UInt32)stopOutParams.Properties["ReturnValue"].Value);
                    if (result != WMI_SUCCESS)
                    {
                        logger.ErrorFormat("Stopping the Windows service 'Windows Time' ('W32Time') failed with the result code: '{0}'", result);
                        return false;
                    }

                    // wait up to 30sec until the 'Windows Time' service is stopped.
                    var stoppingUntil = DateTime.Now + TimeSpan.FromSeconds(30);
                    while (state != "Stopped")
                    {
                        if (DateTime.Now > stoppingUntil)
                        {
                            logger.ErrorFormat("Timeout during attempt to stop the Windows service 'Windows Time' ('W32Time') (state is '{0}').", state);
                            return false;
                        }
                        // Give SNTP service a chance to stop. Do not overwork CPU...
                        Thread.Sleep(TimeSpan.FromMilliseconds(250));

                        // Refresh wmiService-object to get actual state from WMI
                        wmiService.Dispose();
                        // A new object is bound each pass because the disposed one would return
                        // its cached state.
                        wmiService = new ManagementObject(@"Win32_Service.Name='W32Time'");

                        state = (string)wmiService.GetPropertyValue("State");
                    }

                    if (logger.IsDebugEnabled)
                    {
                        logger.Debug("The Windows service 'Windows Time' ('W32Time') was stopped successfully.");
                    }
                }
                else if (logger.IsDebugEnabled)
                {
                    logger.DebugFormat("The Windows service 'Windows Time' ('W32Time') is not running (but '{0}'). Stopping is not necessary.", state);
                }
            }
            catch (Exception ex)
            {
                logger.Error("Stopping the Windows service 'Windows Time' ('W32Time') failed (unexpected error while examining the running-state or while stopping the service).");
                if (logger.IsDebugEnabled)
                {
                    logger.Debug(ex.Message);
                    logger.Debug(ex.StackTrace);
                }
                return false;
            }
            return true;
        }
        #endregion

        #endregion

        /// <summary>
        /// Signalling before Close lets the registered callback see the signal and unregister;
        /// Start after Stop would fail because stopEvent is closed.
        /// </summary>
        public void Stop()
        {
            // Stop synchronization check
            stopEvent.Set();
            stopEvent.Close();
        }
    }
}
