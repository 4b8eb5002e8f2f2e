/*
 * Process entry point that logs startup, then creates and starts the central server service,
 * logging any exception as fatal.
 */
using System;
using log4net;

namespace CentralServer
{
    public class Application
    {
        [MTAThread]
        private static int Main()
        {
            var log = LogManager.GetLogger("CentralServer.Main");
            log.Info("CentralServer.Main started");

            try
            {
                var gartevoService = new Ixdalin.Vms.Server.CentralServerSvc();
                gartevoService.Start();
            }
            catch (Exception e)
            {
                log.Fatal("Unhandled exception", e);
                // Rethrowing after logging lets the failure end the process instead of returning
                // 0.
                throw;
            }

            return 0;
        }
    }
}
