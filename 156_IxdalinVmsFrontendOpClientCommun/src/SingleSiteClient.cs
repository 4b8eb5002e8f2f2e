using System;
using System.ComponentModel;
using System.Linq;

using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

using log4net;

namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    /// <summary>
    ///     Manages services of a server for a single service contract.
    /// </summary>
    /// <typeparam name="TContract">The type of the service contract. Used to create the channel factory.</typeparam>
    /// <typeparam name="TClientType">The interface type of the wrapper interface.</typeparam>
    /// <threadsafety static="true" instance="false" />
    public abstract class SingleSiteClient<TContract, TClientType> : ISingleSiteClient
    {
        private readonly ICentralServerProxyInfo parent;
        private readonly IClient<TContract> client;

        /// <summary>
        ///     Initializes a new instance of the <see cref="SingleSiteClient{TContract,TClientType}" /> class.
        /// </summary>
        /// <param name="parent">The instance controlling this <see cref="SingleSiteClient{TContract,TClientType}" />.</param>
        /// <param name="client">The client.</param>
        /// <exception cref="ArgumentNullException">
        ///     <para><paramref name="parent" /> is null</para>
        ///     <para>-or-</para>
        ///     <para><paramref name="client" /> is null</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">TClientType has to be an interface type</exception>
        protected SingleSiteClient(ICentralServerProxyInfo parent, IClient<TContract> client)
        {
            // Checked before the null arguments, so a non-interface TClientType fails with
            // ArgumentException even when parent or client is null.
            if (!typeof(TClientType).IsInterface)
            {
                throw new ArgumentException($"Second generic argument {typeof(TClientType)} must be an interface");
            }

            this.parent = parent ?? throw new ArgumentNullException(nameof(parent));
            this.client = client ?? throw new ArgumentNullException(nameof(client));
        }

        ~SingleSiteClient()
        {
            // The finalizer path releases nothing and only marks the instance disposed.
            this.Dispose(false);
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value><see langword="true" /> if this instance is disposed; otherwise, <see langword="false" />.</value>
        protected bool IsDisposed { get; private set; }

        /// <inheritdoc />
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        ///     <see langword="true" /> to release both managed and unmanaged resources; <see langword="false" />
        ///     to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Idempotent. The flag is set in finally, so it is set even when client.Dispose
            // throws, and a later call does not dispose the client again.
            if (!this.IsDisposed)
            {
                try
                {
                    if (disposing)
                    {
                        this.client.Dispose();
                    }
                }
                finally
                {
                    this.IsDisposed = true;
                }
            }
        }

        /// <inheritdoc />
        public Type ClientType => typeof(TClientType);

        /// <inheritdoc />
        public virtual void SetServerConnectionState(ServerConnectionState serverConnectionState)
        {
            // Maps every known state onto the client's enabled flag; any value not listed throws
            // InvalidEnumArgumentException.
            switch (serverConnectionState)
            {
                case ServerConnectionState.Initializing:
                case ServerConnectionState.OnlineUpToDateConfig:
                case ServerConnectionState.OnlineNewConfig:
                case ServerConnectionState.PartiallyOnlineUpToDateConfig:
                case ServerConnectionState.PartiallyOnlineNewConfig:
                case ServerConnectionState.Online:
                case ServerConnectionState.Degraded:
                case ServerConnectionState.OnlineConnecting:
                case ServerConnectionState.OnlineReconnecting:
                case ServerConnectionState.OnlineNotAuthenticated:
                case ServerConnectionState.OnlineAuthenticated:
                case ServerConnectionState.OnlineAuthenticationFailed:
                case ServerConnectionState.OnlineNoData:
                case ServerConnectionState.OnlineNoService:
                case ServerConnectionState.OnlineUpsell:
                case ServerConnectionState.OnlineVersionMisMatch:
                case ServerConnectionState.OnlineApplicationMisMatch:
                case ServerConnectionState.CdpStateBeingReadFromCentralServer:
                case ServerConnectionState.CdpStateBeingReadFromCentralServerWhileNotAuthenticated:
                    this.IsClientEnabled = true;
                    break;

                case ServerConnectionState.Offline:
                case ServerConnectionState.NotAuthorized:
                case ServerConnectionState.NoConfigAvailable:
                case ServerConnectionState.LicenseFeatureFailure:
                case ServerConnectionState.ForcedOffline:
                case ServerConnectionState.MultipleLogonOfOperatorsDenied:
                case ServerConnectionState.UserMustChangePassword:
                case ServerConnectionState.WrongPasswordTooManyTimes:
                case ServerConnectionState.UserAccountIsDisabled:
                case ServerConnectionState.PasswordHasExpired:
                case ServerConnectionState.ServerNotReachable:
                case ServerConnectionState.ConfigurationNotAvailable:
                case ServerConnectionState.UserCredentialsInvalid:
                case ServerConnectionState.ExplicitOffline:
                case ServerConnectionState.Detached:
                case ServerConnectionState.Unknown:
                case ServerConnectionState.ServerNotValidAfterSstoComparison:
                    this.IsClientEnabled = false;
                    break;

                case ServerConnectionState.Disconnected:
                    this.IsClientEnabled = false;
                    // Disconnected is the only state that also closes the client's cached session;
                    // the other offline states only disable the client.
                    this.client.CloseCachedSessionAsynchronously();
                    break;

                default:
                    throw new InvalidEnumArgumentException(nameof(serverConnectionState), (int)serverConnectionState,
                        typeof(ServerConnectionState));
            }
        }

        /// <summary>
        ///     Gets the parent.
        /// </summary>
        /// <value>The parent.</value>
        protected ICentralServerProxyInfo Parent => this.parent;

        /// <summary>
        ///     Gets the client.
        /// </summary>
        /// <value>The client.</value>
        protected IClient<TContract> Client => this.client;

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is client enabled.
        /// </summary>
        /// <value><see langword="true" /> if this instance is client enabled; otherwise, <see langword="false" />.</value>
        protected virtual bool IsClientEnabled
        {
            // The flag lives on Client; this instance keeps no copy.
            get => this.Client.IsClientEnabled;

            set => this.Client.IsClientEnabled = value;
        }

        /// <summary>
        ///     Determines whether [given] [the given] function is supported by a specific service version of the central server.
        /// </summary>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="serviceName">Name of the service.</param>
        /// <returns>
        ///     <c>true</c> if minimum required version is smaller or equal than actual service version;
        ///     otherwise, <c>false</c>.
        /// </returns>
        protected bool IsMethodSupported(string methodName, string serviceName)
        {
            // Only the first reported version is checked. An empty list yields null, and the
            // method then counts as unsupported.
            Version versionObj = this.Parent.GetServiceVersions(serviceName).FirstOrDefault();

            if (versionObj == null)
            {
                SingleSiteClient<TContract, TClientType>.Logger.Info("The version of the " + serviceName +
                                                                     " service of server " + this.Parent.ServerName +
                                                                     " is not available.");
                return false;
            }

            bool methodAvailable = MinVersion.IsMethodAvailable<TContract>(methodName, versionObj);

            if (!methodAvailable)
            {
                SingleSiteClient<TContract, TClientType>.Logger.Info(
                    $"The {serviceName} service of server {this.Parent.ServerName} is of version {versionObj}; it does not support {methodName}.");
            }

            return methodAvailable;
        }

        /// <summary>
        ///     Determines whether the specified property is supported by a specific service version of the central server.
        /// </summary>
        /// <typeparam name="TPropertyOwner">The type that contains the specified property.</typeparam>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="serviceName">Name of the service.</param>
        /// <returns>
        ///     <c>true</c> if the property is available with the service version of the central server;
        ///     otherwise, <c>false</c>.
        /// </returns>
        protected bool IsPropertyAvailable<TPropertyOwner>(string propertyName, string serviceName)
        {
            // Same rule as IsMethodSupported: only the first version is checked, and no version
            // means unavailable.
            Version versionObj = this.Parent.GetServiceVersions(serviceName).FirstOrDefault();

            if (versionObj == null)
            {
                SingleSiteClient<TContract, TClientType>.Logger.Info("The version of the " + serviceName +
                                                                     " service of server " + this.Parent.ServerName +
                                                                     " is not available.");
                return false;
            }

            bool propertyAvailable = MinVersion.IsPropertyAvailable<TPropertyOwner>(propertyName, versionObj);

            if (!propertyAvailable)
            {
                SingleSiteClient<TContract, TClientType>.Logger.Info(
                    $"The {serviceName} service of server {this.Parent.ServerName} is of version {versionObj}; it does not support {propertyName}.");
            }

            return propertyAvailable;
        }

        /// <summary>
        /// Static per closed generic type, so each TContract and TClientType pair gets its own
        /// logger named after that type. Static fields are initialized before first use, so placing
        /// this after the methods does not matter.
        /// </summary>
        private static ILog Logger = LogManager.GetLogger(typeof(SingleSiteClient<TContract, TClientType>));
    }
}
