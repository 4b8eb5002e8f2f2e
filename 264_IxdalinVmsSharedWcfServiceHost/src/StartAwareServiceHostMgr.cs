using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.WcfServiceHost;

namespace Ixdalin.Vms.Backend.Shared.WebServiceFramework
{
    /// <summary>
    /// A WCF service host the start coordinator drives: the host opens in StartModule and closes
    /// in StopModule, so it serves only while the server's components are started.
    /// </summary>
    public abstract class StartAwareServiceHostMgr<TService> : ServiceHostMgr<TService>, IStartAware
    {
        public virtual void InitializeModule()
        {
        }

        public virtual void StartModule(StartContext context)
        {
            Start();
        }

        public virtual void StopModule(StartContext context)
        {
            Stop();
        }

        public virtual void ShutdownModule()
        {
            Dispose();
        }
    }
}
