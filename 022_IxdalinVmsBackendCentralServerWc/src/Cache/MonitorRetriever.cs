/*
 * Turns every monitor data object into a Monitor entity whose internal data keeps the monitor's
 * data object. MonitorChannelRetriever, which the cache builds on this same instance, can then
 * work from that data.
 */
using System;
using System.Collections.Generic;
using ObjectRepository;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.Vms;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers
{
    /// <summary>
    /// Builds monitor entities of decoder channels and Allegiant monitors; MonitorChannelRetriever
    /// adds their channels from the data kept with each.
    /// </summary>
    internal class MonitorRetriever : EntityRetriever
    {
        public MonitorRetriever(IObjectBroker broker) : base(broker)
        {
        }

        protected override IList<InternalEntity> RetrieveRecords(bool duringServiceInitialization, Guid userGroupId)
        {
            // userGroupId is not used; the records are keyed by each monitor's DataObjectId.
            return RetrieveEntities<MonitorDataObject>(duringServiceInitialization, CreateEntity, monitor => monitor.DataObjectId);
        }

        private static InternalEntity CreateEntity(MonitorDataObject monitor)
        {
            // ChannelIds starts empty, and ShortId -1 marks no short id. A monitor without a
            // parent gets Guid.Empty as its ParentId.
            var entity = new Monitor
            {
                DisplayName = monitor.DisplayName,
                EntityType = (int)EntityTypeAll.Monitor,
                Id = monitor.DataObjectId,
                ShortId = -1,
                ParentId = monitor.Parent != null ? monitor.Parent.DataObjectId : Guid.Empty,
                ChannelIds = new Guid[0]
            };
            var allegiantMonitor = monitor as AllegiantMonitorDataObject;
            // An Allegiant monitor is wrapped as such. Any other monitor goes into
            // InternalMonitorData, whose DecoderChannelDo is null when the monitor is not a
            // decoder channel.
            object data = allegiantMonitor != null
                ? new InternalAllegiantMonitorData { AllegiantMonitorDo = allegiantMonitor }
                : new InternalMonitorData { DecoderChannelDo = monitor as DecoderChannelDataObject };
            return new InternalEntity(entity, data);
        }
    }
}
