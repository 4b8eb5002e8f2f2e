namespace Ixdalin.Vms.Core
{
	using log4net;
	using Ixdalin.RuntimeExtension;
	using System;
	using System.IO;
	using System.Reflection;
	using System.Threading;
	using Ixdalin.Utilities;
	using Ixdalin.Diagnostics;
	using Ixdalin.Collections.Functionals;
	using Lambda = Ixdalin.Collections.Functionals.Lambda;
	using Ixdalin.Win32;
	using Ixdalin.Vms.Core.ServiceWiring.Handlers;
	using Ixdalin.Vms.Core.ServiceWiring;

	/// <summary>
	/// Basisklasse für GARTEVO Serverdienste.
	/// Stellt eine Grundfuktionalität für Serverdienste (Start, Stop, Plugins laden, Fehlerbehandlung, usw.) zur verfügung.
	/// </summary>
	public class GartevoServiceBase
	{
		private ILog logger;
		private readonly bool isAutotesting;

		private IExceptionHandler exceptionHandler;
		protected string pluginFilename = "";
		protected XmlBatchLoader loader = new XmlBatchLoader();
		protected string serviceName;
		private Thread serviceThread;

		public ILog Logger
		{
			get { return logger; }
			set { logger = value; }
		}

		public bool IsAutotesting
		{
			get { return isAutotesting; }
		}
		/// <summary>
		/// Initialisierung des Servobjektes, insbesondere der Pfade, Konfigurations- und Logconfiguratiosndatein.
		/// </summary>
		/// <param name="ServiceName">Der Name des Service, wird für Logging und Debugging verwendet.</param>
		public GartevoServiceBase(string ServiceName)
		{
			logger = LogManager.GetLogger(GetType());
			CreateExceptionHandler();

			AppDomain.CurrentDomain.UnhandledException += this.UnhandledExceptionHandler;

			this.serviceName = ServiceName;

			// GetCallingAssembly gives the assembly of the code that called this constructor, so
			// paths are relative to the derived service's folder.
			string basePath = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);
			pluginFilename = Path.Combine(basePath, ConfigReader.GetString("PluginConfigFile", string.Empty));

			string logConfigFile = Path.Combine(basePath, ConfigReader.GetString("Log4netConfigFile", string.Empty));

			isAutotesting = ConfigReader.GetBool("AutotestOn", false);

			int minWorkerThreads;
			int minCompPorptThreads;
			ThreadPool.GetMinThreads(out minWorkerThreads, out minCompPorptThreads);
			// Without the "MinimumThreadPoolThreads" setting, the current minimum is kept, so the
			// call changes nothing. The completion-port minimum is never changed.
			int maxRecvRequests = ConfigReader.GetInt("MinimumThreadPoolThreads", minWorkerThreads);
			ThreadPool.SetMinThreads(maxRecvRequests, minCompPorptThreads);

			Kernel.SetEnvironmentVariable("COMMONAPPDATA", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));

			log4net.Config.XmlConfigurator.ConfigureAndWatch(new FileInfo(logConfigFile));
		}

		/// <summary>
		/// Startet den Service.
		/// </summary>
		public void Start()
		{
			// Background thread, so it never keeps the process alive by itself. Start does not
			// check for a running thread; a second call would overwrite serviceThread and
			// DoSafeShutdown would then join only the newest one.
			serviceThread = new Thread(ServiceThreadProc);
			serviceThread.IsBackground = true;
			serviceThread.Name = "ServiceThread";
			serviceThread.Start();
		}
		/// <summary>
		/// Startet den Service als Hauptthread.
		/// </summary>
		private void ServiceThreadProc()
		{
			AppDomain domain = AppDomain.CurrentDomain;

			try
			{
				this.logger.InfoFormat("Starting service {0}", serviceName);
				DoSafeStartup();
				domain.SetData("ServiceState", "Running");
				// The loop relies on someone having put a bool under "RunService" before Start; if
				// the slot is empty, the unboxing cast throws and the service ends with state
				// "Stopped". DoSafeShutdown sets it to false to leave the loop.
				while ((bool)domain.GetData("RunService"))
				{
					CheckCustomCommand(domain);
					// Custom commands and the stop flag are checked only every 500 ms, so a stop
					// request can take up to half a second to be seen.
					Thread.Sleep(500);
				}

				domain.SetData("ServiceState", "Stopping");
				this.logger.InfoFormat("Stopping service {0}", serviceName);
				OnShutdown();
			}
			catch (Exception exception)
			{
				this.logger.Error("Exception in ServiceThreadProc", exception);
				// Rethrowing on this thread makes the exception unhandled, so it reaches
				// UnhandledExceptionHandler and thus AccidentalShutdown.
				throw;
			}
			finally
			{
				// Runs on success and on failure, so waiters on "ServiceState" always see
				// "Stopped" at the end.
				domain.SetData("ServiceState", "Stopped");
			}
		}
		/// <summary>
		/// Startet den Service, zusätzliche Aktionen können im overriden Handler abgearbeitet werden.
		/// </summary>
		protected void OnStartup()
		{
			try
			{
				this.logger.Info("");
				this.logger.Info("________________________________________________________________________________");
				this.logger.InfoFormat("{0} Ver. {1} starting",serviceName , Assembly.GetCallingAssembly().GetName().Version.ToString(4));
				// Unboxing cast: if "SimulationMode" was never set in the AppDomain, this throws
				// and startup fails.
				bool inSimulationMode = (bool)AppDomain.CurrentDomain.GetData("SimulationMode");

				if (inSimulationMode)
				{
					this.logger.InfoFormat("simulation mode = {0}", inSimulationMode);
				}

				OnBeforeLoadPlugins();
				string bindir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				// Changes the process working directory for the whole process, so relative paths
				// in plugins resolve against the bin folder.
				Environment.CurrentDirectory = bindir;
				if (!Path.IsPathRooted(this.pluginFilename))
				{
					this.pluginFilename = Path.Combine(bindir, this.pluginFilename);
				}

				TimeCounter loadTimer = new TimeCounter();
				this.loader.Load(this.pluginFilename);
				this.LogStartupPerformance(loadTimer);

				OnPluginsLoaded();
				this.logger.Info(this.serviceName + " started");
			}
			catch (Exception e)
			{
				this.logger.Error(this.serviceName, e);
				// In autotest mode startup errors are only logged, so DoSafeStartup never sees
				// them and the service keeps running with partly loaded plugins.
				if (!this.isAutotesting)
				{
					throw;
				}
			}
		}
		/// <summary>
		/// Stopt den Service und entlädt die Plugins, zusätzliche Aktionen können im overriden Handler abgearbeitet werden.
		/// </summary>
		protected void OnShutdown()
		{
			try
			{
				this.logger.Debug(this.serviceName + " stopping");
				OnBeforeUnloadPlugins();
				loader.Unload();
				OnPluginsUnloaded();
				this.logger.Info(this.serviceName + " stopped");
				this.logger.InfoFormat("{0} Ver. {1} stopped", serviceName, Assembly.GetCallingAssembly().GetName().Version.ToString(4));
				this.logger.Info("________________________________________________________________________________");
				this.logger.Info("");
			}
			catch (Exception e)
			{
				this.logger.Error(this.serviceName, e);
				if (!this.isAutotesting)
				{
					throw;
				}
			}
		}
		/// <summary>
		/// Wird in der Klasse aufgerufen bevor Plugins gestartet werden.
		/// </summary>
		protected virtual void OnBeforeLoadPlugins()
		{
		}
		/// <summary>
		/// Wird in der Klasse aufgerufen nachdem Plugins gestartet wurden.
		/// </summary>
		protected virtual void OnPluginsLoaded()
		{
		}
		/// <summary>
		/// Wird in der Klasse aufgerufen bevor Plugins beendet werden.
		/// </summary>
		protected virtual void OnBeforeUnloadPlugins()
		{
		}
		/// <summary>
		/// Wird in der Klasse aufgerufen nachdem Plugins beendet wurden.
		/// </summary>
		protected virtual void OnPluginsUnloaded()
		{
		}

		private void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e)
		{
			if (e.ExceptionObject is Exception)
			{
				this.logger.Fatal("Unhandled exception caught by AppDomain Unhandled Exception handler", e.ExceptionObject as Exception);
			}
			else
			{
				this.logger.FatalFormat("Unhandled exception caught by AppDomain Unhandled Exception handler: {0}", e.ExceptionObject);
			}
			this.logger.InfoFormat("Now terminating {0}", serviceName);
			// The argument is null when the thrown object is not an Exception; HandleException
			// then receives null.
			AccidentalShutdown(e.ExceptionObject as Exception);
		}

		/// <summary>
		/// Start ohne General Unhandled Exception Handler.
		/// </summary>
		private void DoSafeStartup()
		{
			try
			{
				this.OnStartup();
			}
			catch (Exception exception)
			{
				this.logger.Error("Exception in ServiceThreadProc. Shutting down service " + serviceName, exception);
				// This runs on the service thread itself, so the Join in DoSafeShutdown waits for
				// its own thread and returns false after the full 30 s timeout.
				AccidentalShutdown(exception);
			}
		}
		/// <summary>
		/// Erstellt einen ExceptionHandler. Die Typinformationen wurden den Konfigurationsdaten entnommen.
		/// </summary>
		private void CreateExceptionHandler()
		{
			try
			{
				exceptionHandler = new RecoveryActionFactory().CreateRecoveryAction();
			}
			catch (Exception ex)
			{
				logger.InfoFormat("no exceptionHandler loaded: {0}", ex.Message);
				// Leaving it null means AccidentalShutdown only stops the service and runs no
				// recovery action.
				exceptionHandler = null;
			}
		}

		/// <summary>
		/// Wenn eine unbehandelte Exception auftritt wird main komplett beendet, 
		/// die ExceptionHandler werden darüber informiert. Typisch (auch per default)
		/// läuft das auf ein Watchdog-Reset hinaus.
		/// </summary>
		/// <param name="ex">Exceptions</param>
		private void AccidentalShutdown(Exception ex)
		{
			bool safeShutdownSucceeded = false;

			try
			{
				// versuche ein sauberes Shutdown
				safeShutdownSucceeded = DoSafeShutdown(30000);

				if (null != exceptionHandler)
				{
					exceptionHandler.HandleException(ex);
				}
			}
			catch (Exception exception)
			{
				logger.FatalFormat("Unhandled exception caught during forced shutdown: {0}. successful shutdown: {1}",exception,safeShutdownSucceeded);
				// Last resort when the orderly shutdown or the recovery action itself throws.
				Ixdalin.Diagnostics.Process.GetCurrentProcess().Kill();
			}
		}

		private bool DoSafeShutdown(int millisecondsTimeout)
		{
			bool retVal = false;

			AppDomain.CurrentDomain.SetData("RunService", false);

			if (null != serviceThread)
			{
				retVal = serviceThread.Join(millisecondsTimeout);
			}

			return retVal;
		}

		private void CheckCustomCommand(AppDomain domain)
		{
			Lambda.Procedure cmd = null;

			try
			{
				cmd = (Lambda.Procedure)domain.GetData("CustomCommand");
				// Clearing the slot ensures each queued command runs only once. An exception from
				// the command itself is not caught here and ends the service thread.
				domain.SetData("CustomCommand", null);
			}
			catch (Exception exception)
			{
				this.logger.Error("Unable to retrieve CustomCommand", exception);
			}

			if (null != cmd)
			{
				cmd();
			}
		}

		private void LogStartupPerformance(TimeCounter tc)
		{
			DateTime now = DateTime.Now;
			// Date and time are logged in a fixed format, e.g. 2020-01-31 and 13:05:09,123, so the
			// line can be parsed as a response-time record.
			string logDate = string.Format(@"{0:yyyy}-{0:MM}-{0:dd}", now);
			string logTime = string.Format(@"{0:HH}:{0:mm}:{0:ss},{0:fff}", now);

			this.logger.InfoFormat("\t{0} {1}\t[ResponseTime ms]\t{2}\t{3}\t{4}",
				logDate, logTime, tc.Miliseconds(), "Ixdalin.Vms.Core.ServerFoundation", "CentralServer|Startup");
		}
	} // class GartevoServiceBase
} // namespace Ixdalin.Vms.Core
