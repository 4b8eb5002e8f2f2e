/*
 * Builds WCF clients and channel factories for a named endpoint configuration, pointed at a given
 * server. Every client path ends in CreateServerChannelFactory. It rewrites the configured address
 * by replacing localhost with the server name and optionally remapping the port, may append an
 * application-type address header, and sets a very long message timeout on the binding.
 * Authenticated clients get a factory delegate instead of a ready factory, so the channel factory
 * is built only when the client invokes it. A process-wide concurrent cache lets
 * CreateOrGetAuthenticatedWcfClient return one live authenticated client per parameter set, and
 * replaces that client once it has been disposed.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using AuthApplicationType = Ixdalin.Vms.Core.AuthApplicationType;

namespace Ixdalin.Vms.Shared.Communication.WcfClient
{
   
    public static class WcfClientFactory
    {
        /// <summary>
        /// Cache key for authenticated clients. It has no Equals or GetHashCode override, so
        /// default value-type equality compares all six properties. Two calls therefore share a
        /// client only when contract type, credential provider, config name, server, port mapping
        /// and the main-server flag all match.
        /// </summary>
        internal struct ServiceCreationParams
        {
            internal ServiceCreationParams(Type serviceType, ICredentialProvider credentialProvider, string endPointConfigName, string serverName, IVmsServicePortMapping vmsServicePortMapping, bool belongsToMainServer)
            {
                ServiceType = serviceType;
                CredentialProvider = credentialProvider;
                EndPointConfigName = endPointConfigName;
                ServerName = serverName;
                VmsServicePortMapping = vmsServicePortMapping;
                BelongsToMainServer = belongsToMainServer;
            }

            internal Type ServiceType { get; }

            internal ICredentialProvider CredentialProvider { get; }

            internal string EndPointConfigName { get; }

            internal string ServerName { get; }

            internal IVmsServicePortMapping VmsServicePortMapping { get; }

            internal bool BelongsToMainServer { get; }
        }

        /// <summary>
        /// Values are stored as object because each entry holds a client for a different contract
        /// type. The contract type is part of the key, so the cast on retrieval matches.
        /// </summary>
        private static readonly ConcurrentDictionary<ServiceCreationParams, object> AuthenticatedClients = new ConcurrentDictionary<ServiceCreationParams, object>();

        public static IClient<TWcfContract> CreateOrGetAuthenticatedWcfClient<TWcfContract>(ICredentialProvider credentialProvider, string endPointConfigName, string serverName, IVmsServicePortMapping servicePortMapping, bool belongsToMainServer)
        {
            // Passing a null modifier selects the plain creation path inside the cache factory.
            return CreateOrGetAuthenticatedWcfClient<TWcfContract>(credentialProvider, endPointConfigName, serverName, servicePortMapping, belongsToMainServer, null);
        }

        public static IClient<TWcfContract> CreateOrGetAuthenticatedWcfClient<TWcfContract>(ICredentialProvider credentialProvider,
            string endPointConfigName,
            string serverName,
            IVmsServicePortMapping servicePortMapping,
            bool belongsToMainServer,
            Func<ChannelFactory<TWcfContract>, ChannelFactory<TWcfContract>> channelFactoryModifier)
        {
            // The modifier is not part of the key. A later call with a different modifier gets the
            // client built by whichever modifier created the cached entry.
            var key = new ServiceCreationParams(typeof(TWcfContract), credentialProvider, endPointConfigName, serverName, servicePortMapping, belongsToMainServer);
            Func<ServiceCreationParams, IClient<TWcfContract>> createClient =
                scp =>
                {
                    if (channelFactoryModifier == null)
                    {
                        return CreateAuthenticatedWcfClient<TWcfContract>(scp.CredentialProvider, scp.EndPointConfigName, scp.ServerName, scp.VmsServicePortMapping);
                    }

                    return CreateAuthenticatedWcfClient<TWcfContract>(scp.CredentialProvider, scp.EndPointConfigName, scp.ServerName, scp.VmsServicePortMapping, channelFactoryModifier);
                };
            // Under contention GetOrAdd may run the factory more than once, but only one result is
            // stored and returned to every caller.
            object orAdd = AuthenticatedClients.GetOrAdd(key, createClient);
            var wcfClient = (WcfClient<TWcfContract>)orAdd;
            // A disposed cached client is not reused; a new one is created and swapped in.
            if (!wcfClient.IsDisposed)
            {
                return wcfClient;
            }

            IClient<TWcfContract> authenticatedWcfClient = createClient(key);
            // TryUpdate replaces the entry only if it still holds the disposed client. If another
            // thread has already swapped in a replacement, this call's new client is returned but
            // not cached.
            AuthenticatedClients.TryUpdate(key, authenticatedWcfClient, wcfClient);
            return authenticatedWcfClient;
        }

        public static IClient<TWcfContract> CreateWcfClient<TWcfContract>(string endPointConfigName, string serverName)
        {
            // A null port mapping keeps the port from the configuration.
            return CreateWcfClient<TWcfContract>(endPointConfigName, serverName, null);
        }

        public static IClient<TWcfContract> CreateWcfClient<TWcfContract>(string endPointConfigName, string serverName, IVmsServicePortMapping servicePortMapping)
        {
            // No application type is passed, so the endpoint keeps only its configured headers.
            var channelFactory = CreateServerChannelFactory<TWcfContract>(endPointConfigName, serverName, servicePortMapping);
            var wcfClient = new WcfClient<TWcfContract>(channelFactory);
            return wcfClient;
        }
        
        public static IClient<TWcfContract> CreateAuthenticatedWcfClient<TWcfContract>(ICredentialProvider credentialProvider, string endPointConfigName, string serverName)
        {
            return CreateAuthenticatedWcfClient<TWcfContract>(credentialProvider, endPointConfigName, serverName, null);
        }
        
        public static IClient<TWcfContract> CreateAuthenticatedWcfClient<TWcfContract>(ICredentialProvider credentialProvider, string endPointConfigName, string serverName, IVmsServicePortMapping servicePortMapping)
        {
            // Checked up front because the delegate below reads credentialProvider.ApplicationType
            // only when the client invokes it.
            if (credentialProvider == null)
            {
                throw new ArgumentNullException(nameof(credentialProvider));
            }

            // The delegate captures these arguments, so each invocation builds a fresh, fully
            // configured channel factory that carries the application-type header.
            var authenticatedWcfClient = new AuthenticatedWcfClient<TWcfContract>(credentialProvider, () => CreateServerChannelFactory<TWcfContract>(endPointConfigName, serverName, servicePortMapping, credentialProvider.ApplicationType));
            return authenticatedWcfClient;
        }

        public static IClient<TWcfContract> CreatePowerViewerLoginScopedWcfClient<TWcfContract>(ICredentialProvider credentialProvider, string endPointConfigName, string serverName)
        {
            if (credentialProvider == null)
            {
                throw new ArgumentNullException(nameof(credentialProvider));
            }

            // A null port mapping is passed, so this client always keeps the configured port.
            var client = new PowerViewerLoginScopedWcfClient<TWcfContract>(credentialProvider, () => CreateServerChannelFactory<TWcfContract>(endPointConfigName, serverName, null, credentialProvider.ApplicationType));
            return client;
        }

        public static IClient<TWcfContract> CreateAuthenticatedWcfClient<TWcfContract>(ICredentialProvider credentialProvider, string endPointConfigName, string serverName,
            IVmsServicePortMapping servicePortMapping, Func<ChannelFactory<TWcfContract>,ChannelFactory<TWcfContract>> channelFactorySelector)
        {
            if (credentialProvider == null)
            {
                throw new ArgumentNullException(nameof(credentialProvider));
            }

            // The selector receives the fully configured factory and may return it altered or
            // return another factory. The caching path routes here only when its modifier is
            // non-null.
            var authenticatedWcfClient = new AuthenticatedWcfClient<TWcfContract>(credentialProvider, () => channelFactorySelector(CreateServerChannelFactory<TWcfContract>(endPointConfigName, serverName, servicePortMapping, credentialProvider.ApplicationType)));
            return authenticatedWcfClient;
        }

        public static ConfigurableChannelFactory<TWcfContract> CreateServerChannelFactory<TWcfContract>(string endPointConfigName, string serverName,
            IVmsServicePortMapping servicePortMapping)
        {
            // A null application type means no ApplicationType header is added.
            return CreateServerChannelFactory<TWcfContract>(endPointConfigName, serverName, servicePortMapping, null);
        }

        public static ConfigurableChannelFactory<TWcfContract> CreateServerChannelFactory<TWcfContract>(string endPointConfigName, string serverName, IVmsServicePortMapping servicePortMapping, AuthApplicationType? authApplicationType)
        {
            var channelFactory = new ConfigurableChannelFactory<TWcfContract>(endPointConfigName);
            // EndpointAddress is immutable, so its identity and headers are read here and carried
            // into the replacement address built below.
            EndpointAddress origAddress = channelFactory.Endpoint.Address;

            EndpointIdentity identity = origAddress.Identity;

            var headers = GetHeadersWithApplicationType(origAddress.Headers, authApplicationType);

            int origPort = origAddress.Uri.Port;
            string newAddress = origAddress.ToString().Replace("localhost", serverName);
            if (servicePortMapping != null && servicePortMapping.TryGetMappedPort(origPort, out int mappedPort))
            {
                // Only the port part of the address is changed; host and path digits stay as they are.
                newAddress = new UriBuilder(newAddress) { Port = mappedPort }.Uri.AbsoluteUri;
            }

            channelFactory.Endpoint.Address = new EndpointAddress(new Uri(newAddress), identity, headers);
            // Default behaviour and the binding are applied after the new address is set on the
            // same endpoint.
            WcfUtilities.SetDefaultClientBehavior(channelFactory.Endpoint);
            // int.MaxValue milliseconds is about 24.8 days, which makes the message timeout
            // effectively unbounded.
            TimeSpan messageTimeoutValue = TimeSpan.FromMilliseconds(int.MaxValue);
            channelFactory.Endpoint.Binding = BindingHelper.AdjustLocalClientSettings(channelFactory.Endpoint.Binding, messageTimeoutValue);
            return channelFactory;
        }

        private static AddressHeaderCollection GetHeadersWithApplicationType(AddressHeaderCollection headers, AuthApplicationType? authApplicationType)
        {
            // Without an application type, the original collection is returned unchanged.
            if (!authApplicationType.HasValue)
            {
                return headers;
            }

            // A new collection holds the existing headers followed by the single application-type
            // header; the input collection is not modified.
            var adjusted = new AddressHeaderCollection(headers.Concat(new AddressHeader[]
            {
                CreateApplicationTypeHeader(authApplicationType.Value)
            }));
            return adjusted;
        }

        private static AddressHeader CreateApplicationTypeHeader(AuthApplicationType authApplicationType)
        {
            var converted = AuthenticationTypeConverter.Convert(authApplicationType);
            // The converted application type becomes the header value, under the name
            // ApplicationType in a fixed namespace.
            var header = AddressHeader.CreateAddressHeader("ApplicationType", "http://www.boschsecurity.com/Vms/", converted);
            return header;
        }
    }
}
