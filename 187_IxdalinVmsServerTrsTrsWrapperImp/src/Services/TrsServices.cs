/*
 * Defines the services a proxy offers and the factory that builds them. The registry holds a
 * single subject management service. After the proxy connects, the service's Init receives the
 * proxy and takes the administration client from it. Each subject call is then forwarded to that
 * client unchanged. Before Init, after Dispose, or when the proxy is of another kind, every call
 * throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts.Services;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Client;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Proxy;
using Ixdalin.Vms.Shared.Subsystem.Contracts;

namespace Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Services
{
    /// <summary>A service a proxy offers; Init runs once the proxy is connected.</summary>
    internal interface ITrsService : IDisposable
    {
        void Init(ITrsProxyInternal proxy);
    }

    internal interface ITrsServiceFactory
    {
        ISubsystemServiceRegistry<ITrsService> CreateServices();
    }

    internal sealed class TrsServiceFactory : ITrsServiceFactory
    {
        public ISubsystemServiceRegistry<ITrsService> CreateServices()
        {
            // Each call returns a new registry with a new service, so services are never shared
            // between proxies.
            return new SubsystemServiceRegistry<ITrsService>(new ITrsService[] { new TrsSubjectManagementService() });
        }
    }

    /// <summary>The subjects of a TRS, through the administration client of the proxy it was initialised with.</summary>
    internal sealed class TrsSubjectManagementService : ITrsService, ITrsSubjectManagementService
    {
        /// <summary>
        /// Null until Init is given an administration proxy, and again after Dispose.
        /// </summary>
        private ITrsAdministrationClient client;

        public void Init(ITrsProxyInternal proxy)
        {
            // A proxy of any other kind leaves the client null instead of throwing here; the
            // failure surfaces on the first subject call.
            client = (proxy as ITrsAdministrationProxyInternal)?.TrsAdministrationClient;
        }

        public Task<IList<TrsSubject>> GetSubjectsAsync() => Client.GetSubjectsAsync();

        public Task<TrsSubject> GetSubjectAsync(Guid subjectId) => Client.GetSubjectAsync(subjectId);

        public Task<TrsSubject> AddSubjectAsync(TrsSubjectData subjectData) => Client.AddSubjectAsync(subjectData);

        public Task<IList<TrsSubjectImage>> GetSubjectImagesAsync(Guid subjectId) => Client.GetSubjectImagesAsync(subjectId);

        /// <summary>
        /// Only drops the reference; the client itself is not disposed here.
        /// </summary>
        public void Dispose()
        {
            client = null;
        }

        /// <summary>
        /// All four calls go through this property, so a missing client fails each of them the same
        /// way.
        /// </summary>
        private ITrsAdministrationClient Client => client ?? throw new InvalidOperationException("The subject management service has no connected administration proxy.");
    }
}
