/*
 * Hosts a separately loaded CentralServer assembly, either as a Windows service or from a console,
 * and passes control flags to it through AppDomain data slots. OnStart stores the simulation flag
 * and sets RunService to true, then loads the assembly and invokes its entry point. OnStop sets
 * RunService to false and then polls the ServiceState slot until it reads "Stopped".
 * Program.IsService decides whether extra time is requested from the Service Control Manager
 * during start and stop.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.ServiceProcess;
using log4net;
using log4net.Config;
using ShimWrapper.Managed;

namespace ShimWrapper.Managed
{
    internal class GartevoCentralServer : ServiceBase
    {
        /// <summary>
        /// 60000 ms gives 60 seconds of extra start time, requested once before the assembly is
        /// loaded.
        /// </summary>
        private const int AdditionalNeededInitializationTimeInMilliseconds = 60000;
        private readonly ILog logger = LogManager.GetLogger(typeof(GartevoCentralServer));
        private IContainer components;

        public GartevoCentralServer()
        {
            InitializeComponent();
        }

        public void StartAsConsoleApplication(string[] args)
        {
            // The console path reuses the same start logic without a Service Control Manager, so
            // no extra time is requested.
            OnStart(args);
        }

        public void StopConsoleApplication()
        {
            OnStop();
        }

        protected override void OnStart(string[] args)
        {
            // If we start the service from Windows, then we have to request more time
            // for initialization (60 seconds)
            if (Program.IsService == true)
                this.RequestAdditionalTime(AdditionalNeededInitializationTimeInMilliseconds);

            try
            {
                var simulationMode = false;

                // Check arguments
                foreach (var curArg in args)
                {
                    // ToLower makes the match case-insensitive, so "/SIMULATION" also works;
                    // repeated arguments just set the flag again.
                    if (curArg.ToLower() == "/simulation")
                    {
                        simulationMode = true;
                    }
                }

                // The flag is stored before the assembly is loaded, so it is already in place when
                // the entry point is invoked.
                AppDomain.CurrentDomain.SetData("SimulationMode", simulationMode);

                // Load CentralServer library
                Assembly assembly = Assembly.Load(new AssemblyName("CentralServer"));

                // Startup service
                AppDomain.CurrentDomain.SetData("RunService", true);
                // The entry point is invoked with no arguments and runs synchronously, so OnStart
                // returns only after it returns.
                assembly.EntryPoint.Invoke(null, null);
            }
            catch (Exception exception)
            {
                // Only the message is logged; the rethrow passes the failure on to ServiceBase or
                // to the console caller.
                logger.ErrorFormat("Exception thrown when initializing CentralServer: {0}", exception.Message);
                throw;
            }
        }

        protected override void OnStop()
        {
            // Clearing RunService is the only stop signal this class gives to the hosted assembly.
            AppDomain.CurrentDomain.SetData("RunService", false);

            // The loop ends only when ServiceState equals "Stopped"; any other value, including
            // null when the slot was never set, keeps it polling.
            while (true)
            {
                // Signal that we need to stop
                // AppDomain will stop

                // We need to request some more time to stop
                // Note: Actually the RequestAdditionalTime should be called
                // often enough. Every 5 seconds or so. Requested time
                // has to be at least 3-4 seconds, because system internal
                // requests of additional time may reduce the given amount by
                // up to 2 seconds
                if (Program.IsService == true)
                    this.RequestAdditionalTime(600);

                // Each 500 ms pause is shorter than the 600 ms extension requested in the same
                // round, so the requested time stays ahead of the polling.
                System.Threading.Thread.Sleep(500);

                var state = (string)AppDomain.CurrentDomain.GetData("ServiceState");
                if (state == "Stopped")
                {
                    break;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The base class is disposed whether or not components exist.
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ServiceName = "GARTEVO Central Server";
        }
    }
}
