/*
 * Central server service built on GartevoServiceBase, whose overridden hooks create the remoting
 * server channel, run the startup steps, and later shut down and release the local database. The
 * constructor sets up the service provider first, because the later hooks resolve
 * IStartCoordinator through it. Startup runs central-server init and a license refresh, then the
 * coordinator's init, a repository commit, installation-type logging and finally the coordinator's
 * startup.
 */
using System;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Infrastructure.Remoting;
using log4net;
using ObjectRepository.Packages;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Server
{
    internal class CentralServerSvc : GartevoServiceBase
    {
        private delegate void Starter();

        public CentralServerSvc()
            : base("GARTEVO Service")
        {
            // Sets up the service provider before any hook asks it for IStartCoordinator.
            ServiceProviderSetting<StackedConfiguredApplicationContextProvider>.Setup();
        }

        protected override void OnBeforeLoadPlugins()
        {
            Ixdalin.Vms.Shared.Infrastructure.Remoting.RemotingService.CreateServerChannel(GartevoPorts.CentralServerPort, GartevoPorts.PureRemotingCentralServerPort);
        }

        protected override void OnPluginsLoaded()
        {
            WrappedStartup(InitCentralServer, "Initializing Central Server", "Error while initializing Central Server");
            WrappedStartup(StartFeatureSupport, "Starting Feature Support", "Error while starting Feature Support");

            var startCoordinator = ServiceProvider.GetObject<IStartCoordinator>();
            startCoordinator.PerformInit();

            // Committing between PerformInit and PerformStartup persists the object repository
            // state before startup begins.
            ObjectRepositoryAccess.Commit();

            RegistryBasedInstallationTypeInfoProvider.LogInstallationAndConfigurationType(PowerViewerInformationProvider.IsPowerViewerConfiguration(ObjectRepositoryAccess.Current));

            startCoordinator.PerformStartup();
        }

        /// <summary>
        /// Logs the step at debug level and runs it; on any exception it logs errMsg with the
        /// exception and rethrows, so a failing step aborts OnPluginsLoaded.
        /// </summary>
        private void WrappedStartup(Starter startIt, string startMsg, string errMsg)
        {
            try
            {
                Logger.Debug(startMsg);
                startIt();
            }
            catch (Exception e)
            {
                Logger.Error(errMsg, e);
                throw;
            }
        }

        private void InitCentralServer()
        {
        }
        private static void StartFeatureSupport()
        {
            LicenseController.Instance.RefreshLicenseStatus();
        }

        protected override void OnBeforeUnloadPlugins()
        {
            var startCoordinator = ServiceProvider.GetObject<IStartCoordinator>();
            startCoordinator.PerformShutdown();
        }

        protected override void OnPluginsUnloaded()
        {
            ObjectRepositoryAccess.LocalDatabaseManager.Dispose();
        }
    }
}
