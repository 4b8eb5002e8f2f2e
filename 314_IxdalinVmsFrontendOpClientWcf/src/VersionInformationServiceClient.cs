/*
 * Reads one server's version and its list of available services through the communication client
 * passed in. Both reads use TryCallOperation, so a failed call returns whatever value that method
 * left in its out parameter instead of throwing. Only a failed version read is logged, with the
 * server's name.
 */
using System;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.WebServices.Contracts.VersionInformation;
using log4net;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf
{
    /// <summary>
    /// Client of the server's version information service. An unreachable server gives no
    /// version (null) and no service list (null) instead of an exception.
    /// </summary>
    public sealed class VersionInformationServiceClient : SingleSiteClient<IVersionInformationService, IVersionInformationService>,
        IVersionInformationService
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(VersionInformationServiceClient));

        public VersionInformationServiceClient(ICentralServerProxyInfo parent, IClient<IVersionInformationService> communicationClient)
            : base(parent, communicationClient)
        {
        }

        public Version GetServerVersion()
        {
            Version version;
            // On failure the info line names the server, and version keeps whatever
            // TryCallOperation wrote into it; that value goes to the caller.
            if (!Client.Session.TryCallOperation(service => service.GetServerVersion(), out version))
            {
                Logger.InfoFormat("{0}: the server's version could not be read.", Parent.ServerName);
            }

            return version;
        }

        public ServiceDescription[] GetAvailableServices()
        {
            ServiceDescription[] services;
            // The success flag is ignored here: a failed call is not logged and returns the out
            // value as it was left.
            Client.Session.TryCallOperation(service => service.GetAvailableServices(), out services);
            return services;
        }
    }
}
