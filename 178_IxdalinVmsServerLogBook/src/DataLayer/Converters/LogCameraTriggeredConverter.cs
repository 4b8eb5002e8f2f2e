/*
 * Flattens per-event camera lists into camera-triggered rows: every camera of an event whose Guid
 * has an id in the map becomes one row carrying that id.
 */
namespace Ixdalin.Vms.Server.LogBook.DataLayer.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using Ixdalin.Vms.Core;
    using Ixdalin.Vms.Server.LogBook.DataSets;

    using log4net;

    internal class LogCameraTriggeredConverter : ContainerConverterBase, IContainerConverter<KeyValuePair<Guid, IList<LogCameraTriggered>>>
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(LogCameraTriggeredConverter));

        public DataTable Convert(IDictionary<Guid, long> guid2Id, IEnumerable<KeyValuePair<Guid, IList<LogCameraTriggered>>> containers)
        {
            var dataTable = new LogBookDS.LogbookCameraTriggeredDataTable();

            dataTable.Constraints.Clear();
            dataTable.BeginLoadData();
            int i = 0;
            foreach (var cs in containers)
            {
                // Events without an id in the map are skipped silently, unlike the alarm
                // converter, which throws on a missing Guid.
                if (guid2Id.ContainsKey(cs.Key))
                {
                    var id = guid2Id[cs.Key];
                    int j = 0;
                    foreach (var c in cs.Value)
                    {
                        var row = dataTable.NewLogbookCameraTriggeredRow();
                        row.CameraGuid = c.Guid;
                        row.CameraText = TrimStringRight(c.Text, 50);
                        // All cameras of one event share that event's id; an event with three
                        // cameras yields three rows with the same LogbookItemId.
                        row.LogbookItemId = id;
                        dataTable.AddLogbookCameraTriggeredRow(row);
                        if (logger.IsDebugEnabled) logger.DebugFormat("Camera ({0}/{1}): {2} {3} {4}",
                            i, j, row.LogbookItemId, row.CameraGuid, row.CameraText);
                        j++;
                    }

                    // i counts only mapped events, so the debug numbering follows processed
                    // events, not input positions.
                    i++;
                }
            }

            return dataTable;
        }
    }
}
