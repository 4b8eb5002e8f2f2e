/*
 * Turns logbook containers into the main logbook items table and, separately, into additional data
 * value rows. Convert fills one item row per container and resolves the event interface type to an
 * id through a name map given to the constructor. ConvertAdditionalData emits one row per
 * attribute, resolving the attribute name through a second map and the container's event Guid
 * through the Guid-to-id map, which therefore must already hold ids for those items.
 */
namespace Ixdalin.Vms.Server.LogBook.DataLayer.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using Ixdalin.Vms.Core;
    using Ixdalin.Vms.Server.LogBook.DataSets;

    using log4net;

    internal class LogContainerConverter : ContainerConverterBase, IContainerConverter<LogContainer>
    {
        private static readonly ILog log4NetlogContainerLogger = LogManager.GetLogger(typeof(LogContainerConverter));

        /// <summary>
        /// Maps event interface type names to event ids and attribute names to attribute ids; this
        /// class only reads them.
        /// </summary>
        private readonly IDictionary<string, int> event2Id;
        private readonly IDictionary<string, int> attribute2Id;

        public LogContainerConverter(IDictionary<string, int> event2Id, IDictionary<string, int> attribute2Id)
        {
            this.event2Id = event2Id;
            this.attribute2Id = attribute2Id;
        }

        public DataTable Convert(IDictionary<Guid, long> guid2Id, IEnumerable<LogContainer> containers)
        {
            var dataTable = new LogBookDS.LogbookItemsDataTable();
            dataTable.Constraints.Clear();
            dataTable.BeginLoadData();
            int i = 0;
            foreach (var c in containers)
            {
                var row = dataTable.NewLogbookItemsRow();
                row.CameraRecording = c.CameraRecording;
                row.EventGuid = c.EventGuid;
                // Column widths applied here: event name 100, localized name 50, state value 50,
                // text 1000, user name 128 characters.
                row.EventName = TrimStringRight(c.EventName, 100);
                row.LocalizedEventName = TrimStringRight(c.LocalizedEventName, 50);
                // An unknown event type aborts the whole conversion with an exception, and none of
                // the rows built so far are returned.
                if (this.event2Id.ContainsKey(c.EventInterfaceType))
                {
                    row.EventId = this.event2Id[c.EventInterfaceType];
                }
                else
                {
                    throw new Exception($"EventType {c.EventInterfaceType} unknown");
                }

                row.EventTimeUtc = c.EventTimeUtc;
                row.EventTimeUtcDiffTicks = c.EventTimeZoneDiffTicks;
                row.EventStateValue = TrimStringRight(c.StateValue, 50);
                // The stored logging time is the moment of conversion, not the container's own
                // LoggingTimeUtc, which only appears in the debug message.
                row.LoggingTimeUtc = DateTime.UtcNow;
                row.Text = TrimStringRight(c.Text, 1000);
                row.OriginatingEventGuid = c.OriginatingEventGuid;
                row.UserName = TrimStringRight(c.UserName, 128);
                if (log4NetlogContainerLogger.IsDebugEnabled)
                {
                    var msg = $"Container {i}X{c.CameraRecording}X{c.EventGuid}X{c.EventName}X{c.LocalizedEventName}X" +
                              $"{c.EventInterfaceType}X{c.EventTimeUtc}X{c.EventTimeZoneDiffTicks}X" +
                        $"{c.LoggingTimeUtc}X{c.OriginatingEventGuid}X{row.EventId}X{c.StateValue}X";
                    log4NetlogContainerLogger.Debug(msg);
                }

                dataTable.AddLogbookItemsRow(row);
                i++;
            }

            return dataTable;
        }

        /// <summary>
        /// Produces attribute rows only; the item rows themselves come from Convert.
        /// </summary>
        public DataTable ConvertAdditionalData(IDictionary<Guid, long> guid2Id, IEnumerable<LogContainer> containers)
        {
            var dataTable = new LogBookDS.AdditionalDataValuesDataTable();
            dataTable.Constraints.Clear();
            dataTable.BeginLoadData();
            foreach (var c in containers)
            {
                // Containers with null additional data contribute no rows.
                if (c.AditionalData != null)
                {
                    foreach (var attr in c.AditionalData)
                    {
                        var row = dataTable.NewAdditionalDataValuesRow();
                        // An attribute name missing from the map, or an event Guid missing from
                        // guid2Id, throws KeyNotFoundException and stops the conversion.
                        row.AttributeId = this.attribute2Id[attr.Key];
                        row.Value = attr.Value;
                        row.LogbookItemId = guid2Id[c.EventGuid];
                        dataTable.AddAdditionalDataValuesRow(row);
                    }
                }
            }

            return dataTable;
        }
    }
}
