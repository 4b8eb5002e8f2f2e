namespace Ixdalin.Vms.Service.Shared.Infrastructure.Services
{
    /// <summary>
    /// Why a module is started or stopped.
    /// </summary>
    public enum StartContext
    {
        /// <summary>The server starts.</summary>
        Startup,
        /// <summary>The server shuts down; the module is not started again.</summary>
        Destruct,
        /// <summary>A manual stop, without notifying the clients.</summary>
        ManuelSilent,
        /// <summary>The modules restart, keeping what survives a restart.</summary>
        Restarting,
        /// <summary>Stopping ahead of a configuration change.</summary>
        ConfigurationChanging,
        /// <summary>Starting again after a configuration change.</summary>
        ConfigurationChanged,
        /// <summary>Starting on a changed configuration.</summary>
        ConfigurationChange,
    }

    /// <summary>
    /// A server component whose life the start coordinator drives: InitializeModule once, then
    /// StartModule and StopModule (possibly several times), and ShutdownModule once at the end.
    /// </summary>
    public interface IStartAware
    {
        void InitializeModule();

        void StartModule(StartContext context);

        void StopModule(StartContext context);

        void ShutdownModule();
    }
}
