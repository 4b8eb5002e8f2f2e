/*
 * Declares typed ADO.NET tables for the logbook writer and a shared generic base that builds them.
 * Each table class passes its name and ordered column list to TypedTable, which adds the columns.
 * Each table also overrides NewRowFromBuilder so that DataTable creates rows of the matching row
 * class. Row classes read and write the row indexer by column name and cast the result, so a value
 * left unset (DBNull) throws InvalidCastException when read through a typed property. Text lengths
 * are held by DataColumn.MaxLength, which makes a too long string throw on assignment instead of
 * reaching the database.
 */
namespace Ixdalin.Vms.Server.LogBook.DataSets
{
    using System;
    using System.Data;

    /// <summary>
    /// The logbook database's tables that the writer fills, as typed tables. Written from what the
    /// converters set and the DAOs' SQL names (LogbookItems, Devices, LogbookCameraTriggered,
    /// LogBookAlarmItems, AdditionalDataValues). The bulk inserter maps columns by position, so each
    /// table's columns stand in the order of the database table: the generated Id first, then the
    /// link to the logbook item, then the values. Text columns are as long as the converters cut
    /// them.
    /// </summary>
    public class LogBookDS : DataSet
    {
        /// <summary>
        /// Tables are added in this order and can be found by name in Tables. No relations or
        /// constraints are declared, so the child tables' LogbookItemId links hold only the values
        /// the caller sets.
        /// </summary>
        public LogBookDS()
        {
            DataSetName = "LogBookDS";
            Tables.Add(new LogbookItemsDataTable());
            Tables.Add(new DevicesDataTable());
            Tables.Add(new LogbookCameraTriggeredDataTable());
            Tables.Add(new LogbookAlarmItemsDataTable());
            Tables.Add(new AdditionalDataValuesDataTable());
        }

        /// <summary>
        /// One logbook entry (event); its Id is given by the database.
        /// </summary>
        public class LogbookItemsDataTable : TypedTable<LogbookItemsRow>
        {
            /// <summary>
            /// Id stays DBNull in new rows because the database assigns it, so the row's Id getter
            /// throws until a value is stored.
            /// </summary>
            public LogbookItemsDataTable()
                : base("LogbookItems",
                    Column("Id", typeof(long)),
                    Column("EventGuid", typeof(Guid)),
                    Column("EventId", typeof(int)),
                    Column("EventName", typeof(string), 100),
                    Column("LocalizedEventName", typeof(string), 50),
                    Column("EventTimeUtc", typeof(DateTime)),
                    Column("EventTimeUtcDiffTicks", typeof(long)),
                    Column("EventStateValue", typeof(string), 50),
                    Column("LoggingTimeUtc", typeof(DateTime)),
                    Column("Text", typeof(string), 1000),
                    Column("OriginatingEventGuid", typeof(Guid)),
                    Column("UserName", typeof(string), 128),
                    Column("CameraRecording", typeof(bool)))
            {
            }

            /// <summary>
            /// NewRow goes through NewRowFromBuilder, so this cast holds; the row is in no table's
            /// Rows until AddLogbookItemsRow.
            /// </summary>
            public LogbookItemsRow NewLogbookItemsRow() { return (LogbookItemsRow)NewRow(); }

            /// <summary>
            /// Columns allow DBNull by default, so Rows.Add accepts a row whose optional values
            /// were never set.
            /// </summary>
            public void AddLogbookItemsRow(LogbookItemsRow row) { Rows.Add(row); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new LogbookItemsRow(builder); }
        }

        /// <summary>
        /// Each property maps the column of the same name; setters go through the row indexer, so
        /// the type and MaxLength checks happen there.
        /// </summary>
        public class LogbookItemsRow : DataRow
        {
            internal LogbookItemsRow(DataRowBuilder builder) : base(builder) { }

            public long Id { get { return (long)this["Id"]; } set { this["Id"] = value; } }
            public Guid EventGuid { get { return (Guid)this["EventGuid"]; } set { this["EventGuid"] = value; } }
            public int EventId { get { return (int)this["EventId"]; } set { this["EventId"] = value; } }
            public string EventName { get { return (string)this["EventName"]; } set { this["EventName"] = value; } }
            public string LocalizedEventName { get { return (string)this["LocalizedEventName"]; } set { this["LocalizedEventName"] = value; } }
            public DateTime EventTimeUtc { get { return (DateTime)this["EventTimeUtc"]; } set { this["EventTimeUtc"] = value; } }
            public long EventTimeUtcDiffTicks { get { return (long)this["EventTimeUtcDiffTicks"]; } set { this["EventTimeUtcDiffTicks"] = value; } }
            public string EventStateValue { get { return (string)this["EventStateValue"]; } set { this["EventStateValue"] = value; } }
            public DateTime LoggingTimeUtc { get { return (DateTime)this["LoggingTimeUtc"]; } set { this["LoggingTimeUtc"] = value; } }
            public string Text { get { return (string)this["Text"]; } set { this["Text"] = value; } }
            public Guid OriginatingEventGuid { get { return (Guid)this["OriginatingEventGuid"]; } set { this["OriginatingEventGuid"] = value; } }
            public string UserName { get { return (string)this["UserName"]; } set { this["UserName"] = value; } }
            public bool CameraRecording { get { return (bool)this["CameraRecording"]; } set { this["CameraRecording"] = value; } }
        }

        /// <summary>
        /// A device named in a logbook entry (a device may stand in many entries).
        /// </summary>
        public class DevicesDataTable : TypedTable<DevicesRow>
        {
            /// <summary>
            /// Each row carries the owning item's Id in LogbookItemId, so one logbook item may have
            /// several device rows.
            /// </summary>
            public DevicesDataTable()
                : base("Devices",
                    Column("Id", typeof(long)),
                    Column("LogbookItemId", typeof(long)),
                    Column("DeviceGuidNotUnique", typeof(Guid)),
                    Column("DeviceText", typeof(string), 50))
            {
            }

            public DevicesRow NewDevicesRow() { return (DevicesRow)NewRow(); }

            public void AddDevicesRow(DevicesRow row) { Rows.Add(row); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new DevicesRow(builder); }
        }

        /// <summary>
        /// There is no property for Id; it stays DBNull for the database to fill.
        /// </summary>
        public class DevicesRow : DataRow
        {
            internal DevicesRow(DataRowBuilder builder) : base(builder) { }

            public long LogbookItemId { get { return (long)this["LogbookItemId"]; } set { this["LogbookItemId"] = value; } }
            public Guid DeviceGuidNotUnique { get { return (Guid)this["DeviceGuidNotUnique"]; } set { this["DeviceGuidNotUnique"] = value; } }
            public string DeviceText { get { return (string)this["DeviceText"]; } set { this["DeviceText"] = value; } }
        }

        /// <summary>
        /// A camera whose recording a logbook entry's event triggered.
        /// </summary>
        public class LogbookCameraTriggeredDataTable : TypedTable<LogbookCameraTriggeredRow>
        {
            /// <summary>
            /// Same layout as Devices: generated Id, item link, camera Guid and a camera text of at
            /// most 50 characters.
            /// </summary>
            public LogbookCameraTriggeredDataTable()
                : base("LogbookCameraTriggered",
                    Column("Id", typeof(long)),
                    Column("LogbookItemId", typeof(long)),
                    Column("CameraGuid", typeof(Guid)),
                    Column("CameraText", typeof(string), 50))
            {
            }

            public LogbookCameraTriggeredRow NewLogbookCameraTriggeredRow() { return (LogbookCameraTriggeredRow)NewRow(); }

            public void AddLogbookCameraTriggeredRow(LogbookCameraTriggeredRow row) { Rows.Add(row); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new LogbookCameraTriggeredRow(builder); }
        }

        public class LogbookCameraTriggeredRow : DataRow
        {
            internal LogbookCameraTriggeredRow(DataRowBuilder builder) : base(builder) { }

            public long LogbookItemId { get { return (long)this["LogbookItemId"]; } set { this["LogbookItemId"] = value; } }
            public Guid CameraGuid { get { return (Guid)this["CameraGuid"]; } set { this["CameraGuid"] = value; } }
            public string CameraText { get { return (string)this["CameraText"]; } set { this["CameraText"] = value; } }
        }

        /// <summary>
        /// The alarm part of a logbook entry written for an alarm.
        /// </summary>
        public class LogbookAlarmItemsDataTable : TypedTable<LogbookAlarmItemsRow>
        {
            /// <summary>
            /// The DataTable name is LogBookAlarmItems, with a capital B unlike the class name;
            /// AlarmPriority and AlarmState are plain int columns.
            /// </summary>
            public LogbookAlarmItemsDataTable()
                : base("LogBookAlarmItems",
                    Column("Id", typeof(long)),
                    Column("LogbookItemId", typeof(long)),
                    Column("AlarmGuid", typeof(Guid)),
                    Column("AlarmPriority", typeof(int)),
                    Column("AlarmState", typeof(int)),
                    Column("AlarmTitle", typeof(string), 64),
                    Column("AutoClear", typeof(bool)),
                    Column("ForceWorkflow", typeof(bool)),
                    Column("RecordOnly", typeof(bool)))
            {
            }

            public LogbookAlarmItemsRow NewLogbookAlarmItemsRow() { return (LogbookAlarmItemsRow)NewRow(); }

            public void AddLogbookAlarmItemsRow(LogbookAlarmItemsRow row) { Rows.Add(row); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new LogbookAlarmItemsRow(builder); }
        }

        public class LogbookAlarmItemsRow : DataRow
        {
            internal LogbookAlarmItemsRow(DataRowBuilder builder) : base(builder) { }

            public long LogbookItemId { get { return (long)this["LogbookItemId"]; } set { this["LogbookItemId"] = value; } }
            public Guid AlarmGuid { get { return (Guid)this["AlarmGuid"]; } set { this["AlarmGuid"] = value; } }
            public int AlarmPriority { get { return (int)this["AlarmPriority"]; } set { this["AlarmPriority"] = value; } }
            public int AlarmState { get { return (int)this["AlarmState"]; } set { this["AlarmState"] = value; } }
            public string AlarmTitle { get { return (string)this["AlarmTitle"]; } set { this["AlarmTitle"] = value; } }
            public bool AutoClear { get { return (bool)this["AutoClear"]; } set { this["AutoClear"] = value; } }
            public bool ForceWorkflow { get { return (bool)this["ForceWorkflow"]; } set { this["ForceWorkflow"] = value; } }
            public bool RecordOnly { get { return (bool)this["RecordOnly"]; } set { this["RecordOnly"] = value; } }
        }

        /// <summary>
        /// One additional data value of a logbook entry; AttributeId is the id of the attribute's
        /// name in AdditionalDataAttributes.
        /// </summary>
        public class AdditionalDataValuesDataTable : TypedTable<AdditionalDataValuesRow>
        {
            /// <summary>
            /// Value has no length limit (-1); AttributeId is an int, the same type as the ids that
            /// NameIdMap reads from and inserts into AdditionalDataAttributes.
            /// </summary>
            public AdditionalDataValuesDataTable()
                : base("AdditionalDataValues",
                    Column("Id", typeof(long)),
                    Column("LogbookItemId", typeof(long)),
                    Column("AttributeId", typeof(int)),
                    Column("Value", typeof(string)))
            {
            }

            public AdditionalDataValuesRow NewAdditionalDataValuesRow() { return (AdditionalDataValuesRow)NewRow(); }

            public void AddAdditionalDataValuesRow(AdditionalDataValuesRow row) { Rows.Add(row); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new AdditionalDataValuesRow(builder); }
        }

        /// <summary>
        /// As in the other child rows, only the link and the values have properties; Id is left to
        /// the database.
        /// </summary>
        public class AdditionalDataValuesRow : DataRow
        {
            internal AdditionalDataValuesRow(DataRowBuilder builder) : base(builder) { }

            public long LogbookItemId { get { return (long)this["LogbookItemId"]; } set { this["LogbookItemId"] = value; } }
            public int AttributeId { get { return (int)this["AttributeId"]; } set { this["AttributeId"] = value; } }
            public string Value { get { return (string)this["Value"]; } set { this["Value"] = value; } }
        }
    }

    /// <summary>
    /// A table of the typed data sets: its columns, and rows of the type TRow.
    /// </summary>
    public abstract class TypedTable<TRow> : DataTable where TRow : DataRow
    {
        /// <summary>
        /// Shared by the LogBookDS tables and the sysfiles table of DataSetDelete.
        /// </summary>
        protected TypedTable(string tableName, params DataColumn[] columns)
            : base(tableName)
        {
            // The params order becomes the column order, which the position-based layout of each
            // table depends on.
            Columns.AddRange(columns);
        }

        /// <summary>
        /// Casts the row at index to TRow; an index outside Rows throws just as Rows does.
        /// </summary>
        public TRow this[int index]
        {
            get { return (TRow)Rows[index]; }
        }

        /// <summary>
        /// A column; maxLength (for text) as long as the database column, -1 for no limit.
        /// </summary>
        protected static DataColumn Column(string name, Type type, int maxLength = -1)
        {
            // The default of -1 means no limit; text columns pass the database column's length,
            // for example 1000 for LogbookItems.Text.
            return new DataColumn(name, type) { MaxLength = maxLength };
        }

        protected override Type GetRowType()
        {
            // Tells DataTable which DataRow subclass this table holds, matching what each
            // subclass's NewRowFromBuilder builds.
            return typeof(TRow);
        }
    }
}
