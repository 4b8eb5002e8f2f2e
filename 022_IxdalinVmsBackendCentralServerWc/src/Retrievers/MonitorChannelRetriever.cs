/*
 * Builds one MonitorChannel entity for each display pane of each monitor, and links the monitors
 * to those channels. On the service-initialization pass it walks every monitor in the monitor
 * retriever's global cache. For each one it reads pane data from either a decoder channel or an
 * Allegiant monitor inside a broker transaction, creates the channel entities and writes their ids
 * back into the monitor's ChannelIds. On later per-user-group calls it takes only the monitors
 * that group can retrieve and pulls their channels from this retriever's global cache by those
 * ids, so the initialization pass has to fill ChannelIds first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess;
using ObjectRepository;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.Vms;
using Entity = Ixdalin.Vms.Shared.WebServices.Contracts.DataAccess.Entity;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Cache.Retrievers
{
    internal class MonitorChannelRetriever : EntityRetriever
    {
        /// <summary>
        /// Supplies the monitor entities whose ChannelIds array is written on the initialization
        /// pass and read back on later calls.
        /// </summary>
        private readonly MonitorRetriever monitorRetriever;

        public MonitorChannelRetriever(MonitorRetriever monitorRetriever, IObjectBroker broker)
            : base(broker)
        {
            this.monitorRetriever = monitorRetriever;
        }

        protected override IList<InternalEntity> RetrieveRecords(bool duringServiceInitialization, Guid userGroupId)
        {
            var channelEntries = new List<InternalEntity>();
            if (duringServiceInitialization)
            {
                foreach (var internalEntity in monitorRetriever.FillGlobalCache())
                {
                    var monitor = (Monitor) internalEntity.Entity;
                    // Empty arrays are the fallback, so a monitor with neither kind of data, or
                    // with a null data object, gets zero channels and an empty ChannelIds.
                    var logicalNumbers = new int[0];
                    var channelIds = new Guid[0];
                    using (Broker.Transaction.Begin())
                    {
                        var internalMonitorData = internalEntity.Data as InternalMonitorData;
                        if (internalMonitorData != null)
                        {
                            DecoderChannelDataObject decoderChannelDo = internalMonitorData.DecoderChannelDo;
                            if (decoderChannelDo != null)
                            {
                                // Panes are sorted by Index so that position i in both arrays, and
                                // the ChannelNumber taken from it, follows pane order rather than
                                // the order of the Panes collection.
                                var decoderPanes = decoderChannelDo.Panes.OrderBy(p => p.Index).ToList();
                                logicalNumbers = decoderPanes.Select(s => s.LogicalNumber).ToArray();
                                channelIds = decoderPanes.Select(p => p.DataObjectId).ToArray();
                            }
                        }
                        else
                        {
                            var allegiantMonitorData = internalEntity.Data as InternalAllegiantMonitorData;
                            if (allegiantMonitorData != null)
                            {
                                AllegiantMonitorDataObject allegiantMonitorDo = allegiantMonitorData.AllegiantMonitorDo;
                                if (allegiantMonitorDo != null)
                                {
                                    logicalNumbers = new int[allegiantMonitorDo.PanesCount];
                                    channelIds = new Guid[allegiantMonitorDo.PanesCount];
                                    for (int i = 0; i < allegiantMonitorDo.PanesCount; i++)
                                    {
                                        logicalNumbers[i] = allegiantMonitorDo.GetLogicalNumber(i);
                                        // Each Allegiant pane's channel id is a freshly generated
                                        // Guid, so these ids differ on every initialization pass.
                                        channelIds[i] = Guid.NewGuid();
                                    }
                                }
                            }
                        }
                    }

                    // The ids are written onto the cached monitor entity itself, and the
                    // non-initialization branch reads them back to find this monitor's channels.
                    monitor.ChannelIds = new Guid[logicalNumbers.Length];
                    for (int i = 0, k = logicalNumbers.Length; i < k; i++)
                    {
                        // Example: a monitor named "Wall A" with three panes yields "Wall A (1)"
                        // to "Wall A (3)" with ChannelNumber 0 to 2, all parented to the monitor's
                        // Id.
                        channelEntries.Add(new InternalEntity(
                            new MonitorChannel
                            {
                                DisplayName = String.Format("{0} ({1})", monitor.DisplayName, i + 1),
                                EntityType = (int)EntityType.MonitorChannel,
                                Id = channelIds[i],
                                ParentId = monitor.Id,
                                ShortId = -1,

                                ChannelNumber = i,
                                LogicalNumber = logicalNumbers[i]
                            }, null));
                        monitor.ChannelIds[i] = channelIds[i];
                    }
                }
            }
            else
            {
                int majorRevisionVersion;
                var monitors = monitorRetriever.Retrieve(userGroupId, 0, out majorRevisionVersion).Select(internalEntity => internalEntity.Entity);
                foreach (var monitor in monitors)
                {
                    // Each monitor's ChannelIds become the lookup set, so the caller sees only the
                    // channels of monitors visible to its user group.
                    channelEntries.AddRange(RetrieveFromGlobalCache(new HashSet<Guid>(((Monitor) monitor).ChannelIds)));
                }
            }

            return channelEntries;
        }
    }
}
