/*
 * Ties object repository access to the module lifecycle; only StartModule does work, invalidating
 * a new element provider and the shared repository access, while the other callbacks only log.
 */
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using log4net;
using ObjectRepository.Vms;

namespace ObjectRepository.Vms
{
  /// <summary>
  /// Initialization class, that is needed for triggering initializing of
  /// object repository access.
  /// </summary>
  public sealed class ObjectRepositoryStartup : IStartAware
  {
    /// <summary>
    /// Logger name is IStartAware's full name plus ".Imp", so messages go under the interface's
    /// logger, not this class's.
    /// </summary>
    private static ILog lifeCycleLogger = LogManager.GetLogger(typeof(IStartAware).FullName + ".Imp");

    public ObjectRepositoryStartup()
    {
    }

    #region IStartAware Members

    public void StopModule(StartContext context)
    {
      lifeCycleLogger.Info("Processing StopModule: Doing nothing.");
    }

    public void StartModule(StartContext context)
    {
      lifeCycleLogger.Info("Processing StartModule...");

      using (var lElementProvider = ObjectRepositoryAccess.CreateElementProvider())
      {
        // Lock comes before both invalidations, and the using block disposes the provider only
        // after them.
        lElementProvider.Lock();
        lElementProvider.Invalidate();
        ObjectRepositoryAccess.Invalidate();
      }

      lifeCycleLogger.Info("Processing StartModule done.");
    }

    public void InitializeModule()
    {
      lifeCycleLogger.Info("Processing InitializeModule: Doing nothing.");
    }

    public void ShutdownModule()
    {
      lifeCycleLogger.Info("Processing ShutdownModule: Doing nothing.");
    }

    #endregion
  }
}
