/*
 * Internal proxy contracts. Each kind of proxy is connected through ConnectAsync and exposes the
 * typed clients its services use: the administration proxy has one, and the operation proxy has
 * four plus a way to order notifications with its state events.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Client;
using Ixdalin.Vms.Shared.Subsystem.Contracts;

namespace Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Proxy
{
    internal interface ITrsProxyInternal : ISubsystemProxy
    {
        /// <summary>
        /// Called by TrsConnectorBase, which disposes the proxy when this throws or is canceled.
        /// </summary>
        Task ConnectAsync(string networkAddress, IList<X509Certificate> clientCertificates, object connectionToken, CancellationToken cancellationToken);
    }

    internal interface ITrsAdministrationProxyInternal : ITrsProxyInternal
    {
        /// <summary>
        /// TrsSubjectManagementService reaches this client by casting its proxy to this interface.
        /// </summary>
        ITrsAdministrationClient TrsAdministrationClient { get; }
    }

    internal interface ITrsSetupProxyInternal : ITrsProxyInternal
    {
        ITrsSetupClient TrsSetupClient { get; }
    }

    internal interface ITrsOperationProxyInternal : ITrsProxyInternal
    {
        ITrsConfigurationClient TrsConfigurationClient { get; }

        ITrsOperationClient TrsOperationClient { get; }

        ITrsMonitoringClient TrsMonitoringClient { get; }

        ITrsSystemClient TrsSystemClient { get; }

        /// <summary>Runs a notification in order with the proxy's state events.</summary>
        void QueueNotificationEvent(Action notificationAction);
    }
}
