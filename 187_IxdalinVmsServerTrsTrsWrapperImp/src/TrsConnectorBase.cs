/*
 * Holds the shared connect sequence for TRS proxies. ConnectAsync asks the subclass for a new
 * proxy through InternalCreateProxy, passing on the proxy settings. It then connects that proxy
 * with the address, certificates, token and cancellation supplied. A connected proxy is returned
 * to the caller. Any failure, cancellation included, disposes the half-built proxy before the
 * exception continues.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Client;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Proxy;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Services;
using Ixdalin.Vms.Shared.Subsystem.Contracts;

namespace Ixdalin.Vms.Server.Trs.TrsWrapper.Imp
{
    /// <summary>
    /// Connects a new proxy of the connector's kind to a TRS. A failed connect disposes the proxy and rethrows.
    /// </summary>
    internal abstract class TrsConnectorBase
    {
        /// <summary>
        /// Protected so that subclasses can hand the service and client factories to the proxies
        /// they create.
        /// </summary>
        protected readonly ITrsServiceFactory trsServiceFactory;
        protected readonly ITrsClientFactory clientFactory;

        protected TrsConnectorBase(ITrsServiceFactory serviceFactory, ITrsClientFactory clientFactory)
        {
            this.trsServiceFactory = serviceFactory;
            this.clientFactory = clientFactory;
        }

        public async Task<ISubsystemProxy> ConnectAsync(string networkAddress, IList<X509Certificate> clientCertificates, TrsProxySettings proxySettings, object connectionToken, CancellationToken cancellationToken)
        {
            // A new proxy is created on every call, so a proxy that failed to connect is never
            // reused.
            var proxy = InternalCreateProxy(proxySettings);
            try
            {
                await proxy.ConnectAsync(networkAddress, clientCertificates, connectionToken, cancellationToken);
                return proxy;
            }
            catch
            {
                // Disposing before rethrowing releases the proxy's clients and services even
                // though no caller ever receives it.
                proxy.Dispose();
                throw;
            }
        }

        protected abstract ITrsProxyInternal InternalCreateProxy(TrsProxySettings proxySettings);
    }

    internal static class Constants
    {
        /// <summary>The algorithm a TRS must offer for the operation proxy to connect.</summary>
        public const string FaceRecognitionAlgorithmId = "FaceRecognition";
    }
}
