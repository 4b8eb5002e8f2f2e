/*
 * Specializes TrsConnectorBase for operations: the constructor forwards both factories to the
 * base, whose fields and the caller's settings build each TrsOperationProxy.
 */
using Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Client;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Proxy;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Services;
using System.Net.Http;

namespace Ixdalin.Vms.Server.Trs.TrsWrapper.Imp
{
    internal sealed class TrsOperationConnector : TrsConnectorBase
    {
        internal TrsOperationConnector(ITrsServiceFactory serviceFactory, ITrsClientFactory clientFactory) : base(serviceFactory, clientFactory) { }

        /// <summary>
        /// Builds a fresh TrsOperationProxy on every call, so this class keeps no proxy of its own.
        /// </summary>
        protected override ITrsProxyInternal InternalCreateProxy(TrsProxySettings proxySettings)
        {
            return new TrsOperationProxy(trsServiceFactory, clientFactory, proxySettings);
        }
    }
}
