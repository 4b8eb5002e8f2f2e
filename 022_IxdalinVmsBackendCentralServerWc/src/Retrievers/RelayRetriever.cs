/*
 * Builds one Relay entity for each RelayDataObject in the broker, keyed by its DataObjectId and
 * parented to the relay's parent object when it has one. Each entity carries the object's
 * ObjectIdData as extra data.
 */
using System;
using System.Collections.Generic;
using ObjectRepository;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Vcs;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers
{
    internal sealed class RelayRetriever : EntityRetriever
    {
        public RelayRetriever(IObjectBroker broker)
            : base(broker)
        {
        }

        protected override IList<InternalEntity> RetrieveRecords(bool duringServiceInitialization, Guid userGroupId)
        {
            return RetrieveEntities<RelayDataObject>(duringServiceInitialization, CreateEntity, relayDo => relayDo.DataObjectId);
        }

        private static InternalEntity CreateEntity(RelayDataObject device)
        {
            // Only a VcsRelayDataObject supplies Number; any other relay gets 0.
            var relayDataObject = device as VcsRelayDataObject;
            var entity = new Relay
            {
                DisplayName = device.DisplayName,
                EntityType = (int)EntityType.Relay,
                Id = device.Id,
                ShortId = -1,
                ParentId = device.Parent != null ? device.Parent.DataObjectId : Guid.Empty,
                Number = relayDataObject != null ? relayDataObject.RelayNumber : 0
            };
            // Unlike the entities other retrievers build with null data, each relay entry keeps
            // the object id returned by DataObject.GetObjectId.
            return new InternalEntity(entity, new ObjectIdData(DataObject.GetObjectId(device)));
        }
    }
}
