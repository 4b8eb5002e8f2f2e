/*
 * Specializes TrsConnectorBase for setup, turning the base's service and client factories plus the
 * given settings into TrsSetupProxy instances.
 */
using Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Client;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Proxy;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Services;
using System.Net.Http;

namespace Ixdalin.Vms.Server.Trs.TrsWrapper.Imp
{
    internal  class TrsSetupConnector : TrsConnectorBase
    {
        internal TrsSetupConnector(ITrsServiceFactory serviceFactory, ITrsClientFactory clientFactory) : base(serviceFactory, clientFactory) { }

        /// <summary>
        /// Creates a new proxy per call, and because this class is not sealed, a subclass may
        /// override this method again.
        /// </summary>
        protected override ITrsProxyInternal InternalCreateProxy(TrsProxySettings proxySettings)
        {
            return new TrsSetupProxy(trsServiceFactory, clientFactory, proxySettings);
        }
    }
}
