/*
 * Console entry point that installs or removes a Windows service through the service control
 * manager. Main reads the arguments: "service remove <name>" stops and deletes that service. Any
 * other "service" arguments are parsed into install parameters, an existing service with the same
 * name is removed, and a new one is created. After creation it sets the description and applies
 * failure actions through a RecoveryAdder built from the recovery section. Anything else shows the
 * help text, and an unhandled exception is logged, followed by a pause and exit code 1.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using Ixdalin.Win32;
using Ixdalin.Vms.Core.ServiceInstaller.CmdArgs;
using Ixdalin.Vms.Core.ServiceInstaller.Configuration;

namespace Ixdalin.Vms.Core.ServiceInstaller
{
	internal class MainClass
	{
		[STAThread]
		static void Main (string[] args)
		{
			logger = Logger.Instance;
			try
			{
				bool showHelp = false;
				// Stored in a static field because InstallService uses it later.
				recoveryAdderFactory = new RecoveryAdderFactory(logger);
				if (args.Length != 0) {
					CmdArgsParser parser = new CmdArgsParser();
					// Recovery settings are parsed from the full argument list before the command
					// word is checked, so they are ready for the install branch.
					RecoverySection recoverySection = parser.GetConfigArgs(args);
					
					logger.Info (String.Format ("ServiceInstaller started with argument {0}", string.Join (" ", args)));
					if (args [0] == "service") {
						// Removal needs exactly three arguments, e.g. "service remove MySvc";
						// "service remove" alone falls through to the install parser.
						if (args.Length == 3 && args[1] == "remove") {
							RemoveService (args[2]);
						} else {
                            string fileName;
                            string name;
							string displayName;
							string user;
							string password;
							string dependencies;
                            string description;
                            ServiceStartType startType;
							if (parser.GetServiceArguments(args, out fileName, out name, out displayName, out description, out dependencies, out user, out password, out startType)) {
								// Removing first lets the install replace the old service; a
								// service that is still marked for deletion makes CreateService
								// fail with 1072, which InstallService retries.
								if (IsServiceExist (name)) {
									RemoveService (name);
								}
								InstallService (name, fileName, displayName, description, dependencies, startType, recoverySection, user, password);
							} else {
								showHelp = true;
							}
						}
					} else {
						showHelp = true;
					}
				} else {
					showHelp = true;
				}

				if (showHelp)
				{
					// Shown when there are no arguments, when the first argument is not service,
					// or when the parser rejects the install arguments.
					Console.WriteLine(Resource.ApplicationHelp);
				}

				logger.Info ("ServiceInstaller terminated");
			}
			catch (Exception ex)
			{
				logger.Error ("Exception during execution: " + ex.Message);
				Thread.Sleep (10000);	// sleep some seconds so that the output can be read when closing the console
				Environment.Exit (1);
			}
			finally
			{
				logger.Dispose();
			}
		}

        /// <summary>
        /// Turns the section into a RecoveryAdder; the factory falls back to its default single
        /// restart action when the section is empty or unusable.
        /// </summary>
        private static void InstallService(string serviceName, string exeName, string displayName, string description, string dependencies, ServiceStartType serviceStartType, RecoverySection section, string user, string password)
        {
        	RecoveryAdder recoveryAdder = recoveryAdderFactory.CreateRecoveryAdder(section);
            InstallService(serviceName, exeName, displayName, description, dependencies, serviceStartType, recoveryAdder, user, password);
        }

        /// <summary>
        /// Resolves and checks the executable path, creates the service under the given account
        /// while holding the database lock, then sets the description and the recovery actions. A
        /// missing file or a failed creation is only logged, and the method returns without
        /// throwing.
        /// </summary>
        private static void InstallService(string serviceName, string exeName, string displayName, string description, string dependencies, ServiceStartType serviceStartType, RecoveryAdder recoveryAdder, string user, string password)
        {
            // A relative path is resolved against the application's base directory, e.g.
            // "bin\svc.exe" with base "C:\Tools\" becomes "C:\Tools\bin\svc.exe".
            if (!System.IO.Path.IsPathRooted(exeName))
            {
                string path = AppDomain.CurrentDomain.BaseDirectory;
                exeName = System.IO.Path.GetFullPath(System.IO.Path.Combine(path, exeName));
            }

            if (!System.IO.File.Exists(exeName))
            {
                string exeNameComplete = string.Format("\"{0}\"", exeName);
                logger.Warn(string.Format("Executable {1} for service {0} does not exist. Service not installed", serviceName, exeNameComplete));
                return;
            }

            // add quotation to the executable
            if (!exeName.StartsWith("\""))
            {
                // Quoting keeps a path containing spaces from being split when the service manager
                // starts the image.
                exeName = string.Format("\"{0}\"", exeName);
            }

            IntPtr hSCManager = AdvApi.OpenSCManager(null, null, AdvApi.SC_MANAGER_CREATE_SERVICE);
            // Allows at most five attempts one second apart: each 1072 failure counts down 5, 4,
            // 3, 2, 1, 0, and the loop ends after the fifth such failure.
            int retryCounter = 5;
            TimeSpan sleepDuration = TimeSpan.FromSeconds(1);
            IntPtr databaseLock;
            IntPtr serviceHandle;
            do
            {
                // The lock is taken anew on each attempt and released on failure; after a success
                // it stays held until the configuration below is finished.
                databaseLock = AdvApi.LockServiceDatabase(hSCManager);
                serviceHandle = AdvApi.CreateService(
                    hSCManager,
                    serviceName,
                    displayName,
                    AdvApi.SERVICE_ALL_ACCESS,
                    0x00000010, // SERVICE_WIN32_OWN_PROCESS
                    (uint)serviceStartType,
                    AdvApi.SERVICE_ERROR_NORMAL,
                    exeName,
                    null,
                    IntPtr.Zero,
                    dependencies,
                    user,
                    password);
                if (serviceHandle != IntPtr.Zero)
                {
                    break;
                }

                // Read right after CreateService, before logging or other native calls can
                // overwrite the thread's last error.
                int lastWin32ErrorCode = Marshal.GetLastWin32Error();
                Exception innerEx = new Win32Exception(lastWin32ErrorCode);
                string errorMessage = innerEx.Message;
                logger.Error("Unable to create service " + serviceName + ". " + errorMessage);
                AdvApi.UnlockServiceDatabase(databaseLock);
                // Only 1072 is retried; any other error closes the manager handle and gives up.
                if (lastWin32ErrorCode == 1072 && retryCounter > 0) // service is marked for deletion
                {
                    retryCounter--;
                    Thread.Sleep(sleepDuration);
                    logger.Error(string.Format("Creating service {0} is now retried ({1})", serviceName, retryCounter));
                }
                else
                {
                    AdvApi.CloseServiceHandle(hSCManager);
                    return;
                }
            } while (retryCounter > 0);

            // A zero handle here means every attempt ended with 1072.
            if (serviceHandle == IntPtr.Zero)
            {
                AdvApi.CloseServiceHandle(hSCManager);
                return;
            }

            logger.Info(string.Format("Service {0} successfully installed on account LocalSystem", serviceName));

            ServiceDescription sd = new ServiceDescription(description);
            AdvApi.ChangeServiceConfig2(serviceHandle, AdvApi.SERVICE_CONFIG_DESCRIPTION, ref sd);

            AddRecoveryActions(serviceName, serviceHandle, recoveryAdder);

            AdvApi.CloseServiceHandle(serviceHandle);
            // The database lock is released only after the recovery actions have been applied.
            AdvApi.UnlockServiceDatabase(databaseLock);
            AdvApi.CloseServiceHandle(hSCManager);
        }

        /// <summary>
        /// A null adder leaves the service without configured failure actions; any exception is
        /// logged, so the installation still stands.
        /// </summary>
        private static void AddRecoveryActions(string serviceName, IntPtr hService, RecoveryAdder recoveryAdder)
        {
            try
            {
                if (recoveryAdder != null)
                {
                    recoveryAdder.ChangeRecoveryActions(hService);
                    logger.Info("successfully added recovery actions to " + serviceName);
                }
            }
            catch (Exception ex)
            {
                // no exception if the error recovery cannot be added.
                logger.Error("Could not add recovery actions to " + serviceName + " " + ex.Message);
            }
        }

		/// <summary>
		/// Returns true if the service can be opened and false for error 1060; any other open
		/// failure throws, which Main logs before exiting with code 1.
		/// </summary>
		private static bool IsServiceExist (string serviceName)
		{
			bool retVal;
			IntPtr hSCManager = AdvApi.OpenSCManager(null, null, AdvApi.SC_MANAGER_ALL_ACCESS);
			IntPtr databaseLock = AdvApi.LockServiceDatabase (hSCManager);
			IntPtr service = AdvApi.OpenService (
			                     hSCManager, serviceName, AdvApi.SERVICE_ALL_ACCESS);
			if (service != IntPtr.Zero) 
			{
				retVal = true;
				AdvApi.CloseServiceHandle (service);
			}
			else {
				int lastWin32ErrorCode = Marshal.GetLastWin32Error();
				if (lastWin32ErrorCode == 1060) {				// service does not exist if ERROR_SERVICE_DOES_NOT_EXIST
					retVal = false;					// do nothing
				}
				else {
					throw new Exception("Could not open service " + serviceName + ". " + new Win32Exception(lastWin32ErrorCode).Message);
				}
			}
			AdvApi.UnlockServiceDatabase(databaseLock);
			AdvApi.CloseServiceHandle (hSCManager);
			return retVal;
		}


		/// <summary>
		/// Stops the service if it is running, paused, or in a start, pause or continue pending
		/// state, waits for it to stop, then deletes it. A missing service is logged as info and
		/// other open failures as a warning; nothing is thrown.
		/// </summary>
		private static void RemoveService (string serviceName)
		{
			IntPtr hSCManager = AdvApi.OpenSCManager(null, null, AdvApi.SC_MANAGER_ALL_ACCESS);
			IntPtr databaseLock = AdvApi.LockServiceDatabase (hSCManager);
			IntPtr service = AdvApi.OpenService (
			                     hSCManager, serviceName, AdvApi.SERVICE_ALL_ACCESS);
			SERVICE_STATUS ctlStatus = new SERVICE_STATUS ();
			if (service == IntPtr.Zero) {
				int lastWin32ErrorCode = Marshal.GetLastWin32Error();
				if (lastWin32ErrorCode == 1060) {				// service does not exist if ERROR_SERVICE_DOES_NOT_EXIST
					logger.Info (String.Format("Service {0} does not exist.", serviceName));					// do nothing
				}
				else {
					logger.Warn ("Could not open service " + serviceName + ". " + new Win32Exception(lastWin32ErrorCode).Message);
				}
			} else {
				if (AdvApi.QueryServiceStatus (service, ref ctlStatus)) {
					switch (ctlStatus.dwCurrentState) {
					case AdvApi.SERVICE_RUNNING:
					case AdvApi.SERVICE_PAUSED:
					case AdvApi.SERVICE_START_PENDING:
					case AdvApi.SERVICE_PAUSE_PENDING:
					case AdvApi.SERVICE_CONTINUE_PENDING:
						// The control call writes the latest status into ctlStatus, which the wait
						// loop below checks first.
						AdvApi.ControlService (service, AdvApi.SERVICE_CONTROL_STOP, ref ctlStatus);
						break;
					case AdvApi.SERVICE_STOPPED:
					case AdvApi.SERVICE_STOP_PENDING: 
						break;
					}
					int count = 0;
					// Polls every 500 ms at most 240 times, so the wait is capped at 120 seconds;
					// deletion is attempted even if the service has not stopped by then.
					while (ctlStatus.dwCurrentState != AdvApi.SERVICE_STOPPED && count++ < 240)
					{
						Thread.Sleep(500);
						AdvApi.QueryServiceStatus (service, ref ctlStatus);
					}
				}

				// DeleteService marks the service for deletion; it disappears once all handles to
				// it, including the one closed below, are released.
				if (!AdvApi.DeleteService (service)) {
					int lastWin32ErrorCode = Marshal.GetLastWin32Error();
					logger.Error ("Unable to uninstall service " + serviceName + ". " + new Win32Exception(lastWin32ErrorCode).Message);
				}
				else {
					logger.Info (String.Format ("Service {0} successfully removed", serviceName));
				}
				AdvApi.CloseServiceHandle (service);
			}
			AdvApi.UnlockServiceDatabase (databaseLock);
			AdvApi.CloseServiceHandle (hSCManager);
		}

        /// <summary>
        /// Shared by all the static methods and assigned at the start of Main.
        /// </summary>
        private static Logger logger;
		private static RecoveryAdderFactory recoveryAdderFactory;
	}
}
