/*
 * Flattens per-event device lists into device rows, one row per device of each event whose Guid
 * has an id in the map.
 */
namespace Ixdalin.Vms.Server.LogBook.DataLayer.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using Ixdalin.Vms.Core;
    using Ixdalin.Vms.Server.LogBook.DataSets;

    using log4net;

    internal class LogDeviceConverter : ContainerConverterBase, IContainerConverter<KeyValuePair<Guid, IList<LogDevice>>>
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(LogDeviceConverter));

        public DataTable Convert(IDictionary<Guid, long> guid2Id, IEnumerable<KeyValuePair<Guid, IList<LogDevice>>> containers)
        {
            var dataTable = new LogBookDS.DevicesDataTable();
            dataTable.Constraints.Clear();
            dataTable.BeginLoadData();
            int i = 0;
            foreach (var c in containers)
            {
                // Events with no id in the map are skipped without error.
                if (guid2Id.ContainsKey(c.Key))
                {
                    var id = guid2Id[c.Key];
                    int j = 0;
                    foreach (var d in c.Value)
                    {
                        var row = dataTable.NewDevicesRow();
                        // No uniqueness check is made, so one device Guid may appear in many rows,
                        // once per event that lists it.
                        row.DeviceGuidNotUnique = d.Guid;
                        row.DeviceText = TrimStringRight(d.Text, 50);
                        row.LogbookItemId = id;
                        dataTable.AddDevicesRow(row);
                        if (logger.IsDebugEnabled) logger.DebugFormat("Device ({0}/{1}): {2} {3} {4}",
                            i, j, row.LogbookItemId, row.DeviceGuidNotUnique, row.DeviceText);
                        j++;
                    }
                }

                // Unlike the camera converter, i grows for every event, mapped or not, so it
                // matches the input position.
                i++;
            }

            return dataTable;
        }
    }
}
