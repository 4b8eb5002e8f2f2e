/*
 * Turns each UserEventDataObject into a UserButton entity by handing CreateEntity and its
 * DataObjectId to the inherited RetrieveEntities. Each entity carries ObjectIdData so the logical
 * tree Access check can evaluate it.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using ObjectRepository;
using ObjectRepository.Packages.UserEvents;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers
{
    sealed class UserButtonRetriever : EntityRetriever
    {
        public UserButtonRetriever(IObjectBroker broker)
            : base(broker)
        {
        }

        protected override IList<InternalEntity> RetrieveRecords(bool duringServiceInitialization, Guid userGroupId)
        {
            return RetrieveEntities<UserEventDataObject>(
                duringServiceInitialization,
                CreateEntity,
                relayDo => relayDo.DataObjectId);
        }

        private static InternalEntity CreateEntity(UserEventDataObject userEventDataObject)
        {
            // The entity Id comes from Id while the retrieval key is DataObjectId. The button
            // carries the event's Number, ShortId is -1 and ParentId is Guid.Empty.
            var userButton = new UserButton
            {
                DisplayName = userEventDataObject.DisplayName,
                EntityType = (int)Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.EntityType.UserButton,
                Id = userEventDataObject.Id,
                ShortId = -1,
                ParentId = Guid.Empty,
                Number = userEventDataObject.Number
            };

            return new InternalEntity(userButton, new ObjectIdData(DataObject.GetObjectId(userEventDataObject)));
        }
    }
}
