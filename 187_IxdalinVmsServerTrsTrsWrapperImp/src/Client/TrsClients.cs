/*
 * Declares the contracts for one connection to each endpoint of a TRS and the factory that creates
 * them. The typed interfaces narrow a common connection contract, and every factory method returns
 * a new, unconnected TrsJsonRpcClient that differs only in the endpoint name it appends to the
 * address. A caller must run ConnectAsync before any call. CloseConnection or disposal ends the
 * connection quietly. ConnectionLost reports any other end. The certificate callback given to the
 * factory is kept by the client and used only when it connects over wss.
 */
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts.Services;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Json.Configuration;

namespace Ixdalin.Vms.Server.Trs.TrsWrapper.Imp.Client
{
    /// <summary>
    /// Carries the exception that ended the receive loop of a TrsJsonRpcClient; Reason is null when
    /// the server closed the socket normally or the socket left the open state without an error.
    /// </summary>
    public class ConnectionLostEventArgs : EventArgs
    {
        public ConnectionLostEventArgs(Exception reason)
        {
            Reason = reason;
        }

        public Exception Reason { get; }
    }

    /// <summary>One JSON-RPC connection to an endpoint of a TRS.</summary>
    internal interface ITrsClient : IDisposable
    {
        /// <summary>Raised when an open connection ends without CloseConnection.</summary>
        event EventHandler<ConnectionLostEventArgs> ConnectionLost;

        /// <summary>
        /// Must complete before any request is sent, since every call checks that the socket is
        /// open.
        /// </summary>
        Task ConnectAsync(string networkAddress, IList<X509Certificate> clientCertificates, object connectionToken, CancellationToken cancellationToken);

        void CloseConnection();

        /// <summary>
        /// Compares only major and minor against 1.0, so 0.9 fails, any 1.x passes, and a null
        /// version is never supported.
        /// </summary>
        bool IsSupportedVersion(Json.System.Version version);
    }

    internal interface ITrsAdministrationClient : ITrsClient
    {
        Task<IList<TrsSubject>> GetSubjectsAsync();

        Task<TrsSubject> GetSubjectAsync(Guid subjectId);

        Task<TrsSubject> AddSubjectAsync(TrsSubjectData subjectData);

        Task<IList<TrsSubjectImage>> GetSubjectImagesAsync(Guid subjectId);
    }

    /// <summary>
    /// Adds no calls; a client of this kind offers only connect, close and the version check.
    /// </summary>
    internal interface ITrsSetupClient : ITrsClient
    {
    }

    internal interface ITrsConfigurationClient : ITrsClient
    {
        Task<IList<Algorithm>> GetAlgorithmsAsync(CancellationToken cancellationToken);
    }

    internal interface ITrsOperationClient : ITrsClient
    {
    }

    internal interface ITrsMonitoringClient : ITrsClient
    {
    }

    internal interface ITrsSystemClient : ITrsClient
    {
        /// <summary>
        /// A failed request (not connected, error answer, connection ended) returns false with a
        /// null version instead of throwing; cancellation still throws.
        /// </summary>
        Task<(bool isSuccessful, Json.System.Version version)> GetVersionAsync(CancellationToken cancellationToken);
    }

    internal interface ITrsClientFactory
    {
        ITrsAdministrationClient CreateAdministrationClient(RemoteCertificateValidationCallback serverCertificateValidationCallback);

        ITrsSetupClient CreateSetupClient(RemoteCertificateValidationCallback serverCertificateValidationCallback);

        ITrsConfigurationClient CreateConfigurationClient(RemoteCertificateValidationCallback serverCertificateValidationCallback);

        ITrsOperationClient CreateOperationClient(RemoteCertificateValidationCallback serverCertificateValidationCallback);

        ITrsMonitoringClient CreateMonitoringClient(RemoteCertificateValidationCallback serverCertificateValidationCallback);

        ITrsSystemClient CreateSystemClient(RemoteCertificateValidationCallback serverCertificateValidationCallback);
    }

    /// <summary>
    /// Each method builds one TrsJsonRpcClient, whose endpoint string becomes the last path segment
    /// of the connection URI.
    /// </summary>
    internal sealed class TrsClientFactory : ITrsClientFactory
    {
        public ITrsAdministrationClient CreateAdministrationClient(RemoteCertificateValidationCallback callback) => new TrsJsonRpcClient("administration", callback);

        public ITrsSetupClient CreateSetupClient(RemoteCertificateValidationCallback callback) => new TrsJsonRpcClient("setup", callback);

        public ITrsConfigurationClient CreateConfigurationClient(RemoteCertificateValidationCallback callback) => new TrsJsonRpcClient("configuration", callback);

        public ITrsOperationClient CreateOperationClient(RemoteCertificateValidationCallback callback) => new TrsJsonRpcClient("operation", callback);

        public ITrsMonitoringClient CreateMonitoringClient(RemoteCertificateValidationCallback callback) => new TrsJsonRpcClient("monitoring", callback);

        public ITrsSystemClient CreateSystemClient(RemoteCertificateValidationCallback callback) => new TrsJsonRpcClient("system", callback);
    }
}
