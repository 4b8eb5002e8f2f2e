/*
 * Hosts the adapter service and stores the three managers in static properties that each per-call
 * TattileAdapterService instance reads in its constructor, so this host must exist before any call
 * is served. Start ensures a certificate is bound to the REST port, starts an HTTPS OWIN listener
 * configured by TattileListenerStartup, and then starts the WCF host. Stop disposes the managers,
 * then the listener, then the base host, and Pause and Continue are not supported.
 */
using System;
using log4net;
using Ixdalin.Vms.Shared.WcfServiceHost;
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Utilities;
using Ixdalin.Infrastructure.ArgumentGuard;
using Microsoft.Owin.Hosting;
using Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.Events;
using Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.Rest;
using System.Web.Http;
using Owin;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter
{
    internal class TattileAdapterServiceHost : ServiceHostMgr<TattileAdapterService>, IGartevoWebService
    {
        /// <summary>
        /// 33000 is the fallback passed to the config reader; the value is read once, when the type
        /// is first used.
        /// </summary>
        private static readonly int RestListenerPort = ConfigReader.GetInt("RestListenerPort", 33000); 

        internal static ITattileEventsManager EventManager { get; private set; }
        internal static ITattileCameraProxyManager ProxyManager { get; private set; }
        internal static ICredentialsStorage CredentialsStorage { get; private set; }

        private IDisposable restListener;

        public TattileAdapterServiceHost(
            ITattileEventsManager eventsManager,
            ITattileCameraProxyManager proxyManager,
            ICredentialsStorage credentialsStorage)
        {
            // All three arguments are checked before any static property is overwritten, so a
            // failed construction leaves the previous managers in place.
            ArgumentGuard.VerifyNullObject(eventsManager, nameof(eventsManager));
            ArgumentGuard.VerifyNullObject(proxyManager, nameof(proxyManager));
            ArgumentGuard.VerifyNullObject(credentialsStorage, nameof(credentialsStorage));

            EventManager = eventsManager;
            ProxyManager = proxyManager;
            CredentialsStorage = credentialsStorage;
        }

        public string Name => "TattileAdapterService";

        public string Description => "Provides access to the Tattile cameras";

        public override void Start()
        {
            // Stops startup before any listener is bound when the certificate cannot be ensured
            // for the port.
            if (!CertificateUtility.EnsureCertificateInstalled(RestListenerPort))
            {
                throw new InvalidOperationException($"Failed to ensure certificate bound to port {RestListenerPort}.");
            }

            // Listener for notifications HTTP/S REST commands:
            string restCmdUri = $"https://+:{RestListenerPort}/";
            // The "+" host binds every host name on the port; the returned handle is kept so Stop
            // can close the listener.
            restListener = WebApp.Start<TattileListenerStartup>(restCmdUri);

            base.Start();
        }

        public override void Stop()
        {
            // The managers are disposed before the REST listener closes, so calls arriving in that
            // window reach disposed managers.
            ProxyManager?.Dispose();
            EventManager?.Dispose();
            CredentialsStorage?.Dispose();

            restListener?.Dispose();

            base.Stop();
        }

        public void Pause()
        {
            throw new NotSupportedException();
        }

        public void Continue()
        {
            throw new NotSupportedException();
        }
    }
}
