using System;

namespace Ixdalin.Vms.Service.Shared.Infrastructure.Services
{
    /// <summary>
    /// Runs the life cycle of the server's IStartAware components.
    /// </summary>
    public interface IStartCoordinator
    {
        /// <summary>InitializeModule of every component, in order.</summary>
        void PerformInit();

        /// <summary>StartModule(Startup) of every component, in order.</summary>
        void PerformStartup();

        /// <summary>StopModule(Destruct), then ShutdownModule, of every component in reverse order.</summary>
        void PerformShutdown();
    }

    /// <summary>
    /// Tells when all components have started and when they are about to be stopped.
    /// </summary>
    public interface IServerReadinessEvents
    {
        event EventHandler AllStartAwareModulesHaveBeenStarted;

        event EventHandler StartAwareModulesAreGoingToBeStopped;
    }
}
