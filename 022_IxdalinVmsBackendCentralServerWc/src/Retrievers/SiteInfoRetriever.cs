/*
 * Produces one SiteInfo entity for each ServerDataObject in the broker, keyed by its DataObjectId,
 * with no extra data attached. It maps the server's address, remote address, logical number and
 * description onto the site fields.
 */
using System;
using System.Collections.Generic;
using ObjectRepository;
using ObjectRepository.Packages.MultisiteServer;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers
{
    internal sealed class SiteInfoRetriever : EntityRetriever
    {
        public SiteInfoRetriever(IObjectBroker broker)
            : base(broker)
        {
        }

        protected override IList<InternalEntity> RetrieveRecords(bool duringServiceInitialization, Guid userGroupId)
        {
            var serversDevices = new List<InternalEntity>();
            var servers = RetrieveEntities<ServerDataObject>(duringServiceInitialization, CreateServerInfo, serverDo => serverDo.DataObjectId);
            serversDevices.AddRange(servers);
            return serversDevices;
        }

        private static InternalEntity CreateServerInfo(ServerDataObject serverDataObject)
        {
            // ConnectionUri is the bare NetworkAddress with no scheme or port added, Port is a
            // fixed value rather than one read from the server object, and SiteNumber comes from
            // the server's LogicalNumber.
            var siteInfo = new SiteInfo
            {
                Id = serverDataObject.DataObjectId,
                ShortId = -1,
                DisplayName = serverDataObject.DisplayName,
                ParentId = Guid.Empty,

                EntityType = (int)EntityType.Server,
                ConnectionUri = serverDataObject.NetworkAddress,
                NetworkAddress = serverDataObject.NetworkAddress,
                Port = 5392,
                RoutedAccessNetworkAddress = serverDataObject.RemoteNetworkAddress,

                SiteNumber = serverDataObject.LogicalNumber,
                Description = serverDataObject.Description
            };

            return new InternalEntity(siteInfo, null);
        }
    }
}
