/*
 * Builds the alarm rows of the logbook: each alarm container becomes one row of the alarm items
 * table, linked to its logbook item by looking up its event Guid in the Guid-to-id map.
 */
namespace Ixdalin.Vms.Server.LogBook.DataLayer.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using Ixdalin.Vms.Core;
    using Ixdalin.Vms.Server.LogBook.DataSets;

    using log4net;

    internal class LogAlarmContainerConverter : ContainerConverterBase, IContainerConverter<LogContainer>
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(LogAlarmContainerConverter));

        public DataTable Convert(IDictionary<Guid, long> guid2Id, IEnumerable<LogContainer> containers)
        {
            var dataTable = new LogBookDS.LogbookAlarmItemsDataTable();
            // Constraints are dropped and load mode is started so rows go in without per-row
            // constraint checks and index upkeep.
            dataTable.Constraints.Clear();
            dataTable.BeginLoadData();
            int i = 0;
            // The foreach casts each element to LogAlarmContainer, so any other kind of
            // LogContainer in the sequence throws InvalidCastException.
            foreach (LogAlarmContainer c in containers)
            {
                var row = dataTable.NewLogbookAlarmItemsRow();
                row.AlarmGuid = c.Alarmguid;
                row.AlarmPriority = c.AlarmPriority;
                row.AlarmState = c.AlarmState;
                row.AlarmTitle = TrimStringRight(c.Title, 64); // This sets the 64 maximum value for datatable
                row.AutoClear = c.AutoClear;                
                // The indexer throws KeyNotFoundException when the event Guid has no id, so the
                // map must already hold every alarm's event.
                row.LogbookItemId = guid2Id[c.EventGuid];
                row.ForceWorkflow = c.ForceWorkflow;
                row.RecordOnly = c.RecordOnly ;
                if (logger.IsDebugEnabled) logger.DebugFormat("AlarmContainer ({0}): {1} {2} {3} {4}",
                    i, row.LogbookItemId, row.AlarmGuid, row.AlarmPriority, row.AlarmState,row.AlarmTitle, row.AutoClear);
                i++;
                dataTable.AddLogbookAlarmItemsRow(row);
            }
            return dataTable;
        }
    }
}
