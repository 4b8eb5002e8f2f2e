/*
 * Gives the central server subject management on a TRS through one administration proxy that it
 * owns. Each subject call first gets the subject service from GetSubjectServiceAsync. That method
 * connects the proxy under a lock on first use, or after it stopped being connected, and then
 * forwards the call. Only the connect check is serialized; the subject calls themselves can run
 * concurrently once the lock is released.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts.Services;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Client;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Services;
using Ixdalin.Vms.Shared.Subsystem.Contracts;
using log4net;

namespace Ixdalin.Vms.Server.Trs.TrsWrapper.Imp
{
    /// <summary>
    /// The central server's access to its face recognition system (TRS) at the address it is given: the subject
    /// management goes through an administration proxy, connected on first use and again after it lost its
    /// connection. It is also the (member-less) initial configuration and setup controller the face recognition
    /// service holds.
    /// </summary>
    public sealed class TrsSubsystem : ITrsSubjectManagementService, ITrsInitialConfigurationController, ITrsSetupController, IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(TrsSubsystem));
        private readonly string networkAddress;
        /// <summary>
        /// Connector and both factories are created once per subsystem and reused for every
        /// reconnect.
        /// </summary>
        private readonly TrsAdministrationConnector connector = new TrsAdministrationConnector(new TrsServiceFactory(), new TrsClientFactory());
        /// <summary>
        /// Keeps concurrent first calls from each opening their own proxy.
        /// </summary>
        private readonly SemaphoreSlim connectLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Null before the first call and after a failed connect; replaced whenever it reports that
        /// it is not connected.
        /// </summary>
        private ISubsystemProxy proxy;

        public TrsSubsystem(string networkAddress)
        {
            this.networkAddress = networkAddress;
        }

        /// <summary>
        /// The inner await may connect first; the outer await is the TRS call itself.
        /// </summary>
        public async Task<IList<TrsSubject>> GetSubjectsAsync() => await (await GetSubjectServiceAsync()).GetSubjectsAsync();

        public async Task<TrsSubject> GetSubjectAsync(Guid subjectId) => await (await GetSubjectServiceAsync()).GetSubjectAsync(subjectId);

        public async Task<TrsSubject> AddSubjectAsync(TrsSubjectData subjectData) => await (await GetSubjectServiceAsync()).AddSubjectAsync(subjectData);

        public async Task<IList<TrsSubjectImage>> GetSubjectImagesAsync(Guid subjectId) => await (await GetSubjectServiceAsync()).GetSubjectImagesAsync(subjectId);

        public void Dispose()
        {
            proxy?.Dispose();
        }

        private async Task<ITrsSubjectManagementService> GetSubjectServiceAsync()
        {
            await connectLock.WaitAsync();
            try
            {
                if (proxy == null || !proxy.IsConnected)
                {
                    // The disconnected proxy is disposed before it is replaced.
                    proxy?.Dispose();
                    // Cleared before connecting so that a connect that throws leaves null, and the
                    // next call tries again.
                    proxy = null;
                    Logger.InfoFormat("Connecting to TRS '{0}'", networkAddress);
                    // Connects without client certificates, with default proxy settings, a null
                    // token and no cancellation, so it waits until the connect succeeds or fails.
                    proxy = await connector.ConnectAsync(networkAddress, new List<X509Certificate>(), new TrsProxySettings(), null, CancellationToken.None);
                }

                // The service is looked up again on every call; the lock is released once it is
                // returned, before the subject call runs.
                proxy.ServiceProvider.TryGetService(out ITrsSubjectManagementService service);
                return service;
            }
            finally
            {
                connectLock.Release();
            }
        }
    }
}
