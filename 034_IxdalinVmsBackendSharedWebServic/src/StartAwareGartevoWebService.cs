using Ixdalin.Vms.Service.Shared.Infrastructure.Services;

namespace Ixdalin.Vms.Backend.Shared.WebServiceFramework
{
    /// <summary>
    /// Lets the start coordinator drive a web service: it starts in StartModule and stops in StopModule, like
    /// the start-aware service host managers.
    /// </summary>
    public sealed class StartAwareGartevoWebService : IStartAware
    {
        private readonly IGartevoWebService webService;

        public StartAwareGartevoWebService(IGartevoWebService webService)
        {
            this.webService = webService;
        }

        public void InitializeModule()
        {
        }

        public void StartModule(StartContext context)
        {
            webService.Start();
        }

        public void StopModule(StartContext context)
        {
            webService.Stop();
        }

        public void ShutdownModule()
        {
        }
    }
}
