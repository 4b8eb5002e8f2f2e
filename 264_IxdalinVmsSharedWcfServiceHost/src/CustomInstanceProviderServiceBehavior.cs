/*
 * A WCF service behavior that puts one instance provider on every endpoint dispatcher of a host,
 * so that provider, rather than WCF's default, creates and releases the service objects. Only
 * ApplyDispatchBehavior does any work; validation and binding parameters are left as they are.
 */
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Ixdalin.Vms.Shared.WcfServiceHost
{
    /// <summary>
    /// Makes every endpoint of a service host build its service instances through the given instance provider
    /// (added to a host's behaviors while it opens, e.g. by 016's RecordingSearchHost).
    /// </summary>
    public class CustomInstanceProviderServiceBehavior : IServiceBehavior
    {
        /// <summary>
        /// A single provider shared by every endpoint of the host.
        /// </summary>
        private readonly IInstanceProvider instanceProvider;

        public CustomInstanceProviderServiceBehavior(IInstanceProvider instanceProvider)
        {
            this.instanceProvider = instanceProvider;
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // WCF calls ApplyDispatchBehavior while the host opens, when ChannelDispatchers is
            // already filled. Entries that are not ChannelDispatcher are skipped, since only
            // ChannelDispatcher exposes endpoints.
            foreach (ChannelDispatcherBase channelDispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                var channelDispatcher = channelDispatcherBase as ChannelDispatcher;
                if (channelDispatcher == null)
                {
                    continue;
                }

                foreach (EndpointDispatcher endpointDispatcher in channelDispatcher.Endpoints)
                {
                    endpointDispatcher.DispatchRuntime.InstanceProvider = this.instanceProvider;
                }
            }
        }
    }
}
