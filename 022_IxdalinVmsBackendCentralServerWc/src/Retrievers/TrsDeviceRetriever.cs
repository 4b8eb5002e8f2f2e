/*
 * Turns each TrsDataObject into a TrsDevice entity, keyed by its Id, by handing CreateEntity to
 * the inherited RetrieveEntities. Each entity carries ObjectIdData for the logical tree Access
 * check.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Utilities;
using Ixdalin.Vms.Shared.WebServices.Contracts;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using ObjectRepository;
using ObjectRepository.Packages.OtherDevices.VideoAnalytic;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers
{
    sealed class TrsDeviceRetriever : EntityRetriever
    {
        public TrsDeviceRetriever(IObjectBroker broker)
            : base(broker)
        {
        }

        protected override IList<InternalEntity> RetrieveRecords(bool duringServiceInitialization, Guid userGroupId)
        {
            return RetrieveEntities<TrsDataObject>(
                duringServiceInitialization,
                CreateEntity,
                trsDo => trsDo.Id);
        }

        private InternalEntity CreateEntity(TrsDataObject dataObject)
        {
            // Host and port are split out of NetworkAddress. If Url.Port has no value, Port.Value
            // throws InvalidOperationException and this entity is not built.
            var url = new Url(dataObject.NetworkAddress);
            // IsCoreNode is true only for TrsType.CoreTrs nodes; ParentId is Guid.Empty and
            // ShortId is -1.
            var trsDevice = new TrsDevice
            {
                DisplayName = dataObject.DisplayName,
                EntityType = (int) Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.EntityType.TrsDevice,
                Id = dataObject.Id,
                ShortId = -1,
                ParentId = Guid.Empty,
                NetworkAddress = url.Host,
                Port = url.Port.Value,
                IsCoreNode = dataObject.NodeType == TrsType.CoreTrs
            };

            return new InternalEntity(trsDevice, new ObjectIdData(DataObject.GetObjectId(dataObject)));
        }
    }
}
