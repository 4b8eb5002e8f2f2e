/*
 * Specializes TrsConnectorBase for administration: the factories handed to the constructor go to
 * the base, and the base's fields then feed every TrsAdministrationProxy built here.
 */
using Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Client;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Proxy;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Services;
using System.Net.Http;

namespace Ixdalin.Vms.Server.Trs.TrsWrapper.Imp
{
    internal sealed class TrsAdministrationConnector : TrsConnectorBase
    {
        internal TrsAdministrationConnector(ITrsServiceFactory serviceFactory, ITrsClientFactory clientFactory) : base(serviceFactory, clientFactory) { }

        /// <summary>
        /// Returns a new proxy on each call, so this class caches no proxy of its own.
        /// </summary>
        protected override ITrsProxyInternal InternalCreateProxy(TrsProxySettings proxySettings)
        {
            return new TrsAdministrationProxy(trsServiceFactory, clientFactory, proxySettings);
        }
    }
}
