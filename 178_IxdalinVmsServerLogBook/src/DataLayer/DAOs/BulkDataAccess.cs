using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server.LogBook.DataLayer.Converters;
using Ixdalin.Collections.Functionals;
using log4net;
using ConnectionState = System.Data.ConnectionState;
namespace Ixdalin.Vms.Server.LogBook.DataLayer.DAOs{
/// <summary>
/// Data Access Object for storage of containers with bulkcopies.
/// </summary>
internal class BulkDataAccess : DataAccessBase, IWriteDataAccess{
/// <summary>
/// Reused for every call; InsertContainer resets its connection string and closes it in the finally
/// block, so one instance must not run two inserts at the same time.
/// </summary>
private readonly SqlConnection sqlConnection;
/// <summary>
/// Created lazily on the first insert with that call's transaction and then kept for later calls.
/// </summary>
private EventMapProvider provider;
private AdditionalDataAttributesMapProvider attributesProvider;
private readonly BulkInserter itemInserter;
private readonly BulkInserter deviceInserter;
private readonly BulkInserter cameraInserter;
private readonly BulkInserter alarmInserter;
private readonly BulkInserter additionalDataInserter;
/// <summary>
/// Indicates whether the memory and fill level should be checked before inserting data.
/// </summary>
private readonly bool checkMemory;
/// <summary>
/// Creates, commits and rolls back the transaction, so tests can replace the real database
/// behaviour.
/// </summary>
private readonly ITransactionProvider transactionProvider;
/// <summary>
/// Initializes a new instance of the <see cref="BulkDataAccess"/> class.
/// </summary>
public BulkDataAccess() : this(false, new TransactionProvider())
{
}
/// <summary>
/// Initializes a new instance of the <see cref="BulkDataAccess"/> class.
/// </summary>
/// <param name="checkMemory">If set to <c>true</c> the [MemoryCheck]-Stored procedure will be executed before inserting data.
/// if only the fill level should be checked but no memory released call <see cref="CheckFillLevel"/> after finishing inserting.</param>
/// <param name="transactionProvider">An alternative transaction provider (maybe mocked in unit tests)</param>
public BulkDataAccess(bool checkMemory, ITransactionProvider transactionProvider)
{
this.sqlConnection = new SqlConnection();
this.checkMemory = checkMemory;
this.transactionProvider = transactionProvider;
this.itemInserter = new BulkInserter("LogbookItems");
this.deviceInserter = new BulkInserter("Devices");
this.cameraInserter = new BulkInserter("LogbookCameraTriggered");
this.alarmInserter = new BulkInserter("LogBookAlarmItems");
this.additionalDataInserter = new BulkInserter("AdditionalDataValues");
}
/// <summary>
/// Inserts the given collection to the event table.
/// </summary>
/// <param name="containers">Enumerable with the given containers.</param>
/// <returns>True if the operation was successful, false otherwise.</returns>
/// <exception cref="System.ArgumentNullException">containers is null</exception>
/// <exception cref="System.ArgumentException">No containers.</exception>
/// <exception cref="InvalidOperationException">Error during the operation.</exception>
public bool InsertContainer(IEnumerable<LogContainer> containers)
{
SqlTransaction transaction = null;
try
{
// Read from the configuration on every call, so a changed connection string takes effect on the
// next batch.
this.sqlConnection.ConnectionString = CurrentConfig.ConnectionString;
transaction = transactionProvider.Create(sqlConnection);
if (this.provider == null)
{
this.provider = new EventMapProvider(transaction, this.sqlConnection);
}
if (this.attributesProvider == null)
{
this.attributesProvider = new AdditionalDataAttributesMapProvider(transaction, this.sqlConnection);
}
// Alarm containers get their own group because they also need rows in LogBookAlarmItems; every
// other container shares the LogContainer group.
Dictionary<Type, IList<LogContainer>> types = GroupContainers(containers);
if (logger.IsDebugEnabled)
{
// Count() enumerates the sequence a second time, so containers must be safe to enumerate more than
// once.
logger.DebugFormat("Received {0} containers", containers.Count());
foreach (var type in types.Keys)
{
logger.DebugFormat("Type: {0} Items {1}", type.Name, types[type].Count);
}
}
// The temp tables live in the session of this connection and transaction, and #logtable collects
// the Id and EventGuid pairs from the item inserts.
this.CreateTempLogTable("#logtable", transaction);
this.CreateTempFillLevelTable("#fillLevelTable", transaction);
foreach (var type in types.Keys)
{
// The maps are built from all containers, not just this group, so they cover every event and
// attribute in the batch.
LogContainerConverter converter = new LogContainerConverter(provider.CreateEventMap(transaction, this.sqlConnection, containers, CurrentConfig), attributesProvider.CreateAttributesMap(transaction, this.sqlConnection, containers, CurrentConfig));
DataTable itemTable = converter.Convert(null, types[type]);
// insert logbook items
this.itemInserter.Insert(itemTable, sqlConnection, transaction, CurrentConfig.CommandTimeoutWriter);
// A new map for each group; RetrieveGeneratedIds truncates #logtable, so ids from the previous
// group are not read twice.
IDictionary<Guid, Int64> guids = new Dictionary<Guid, Int64>();
// get inserted event ids and PKs
this.RetrieveGeneratedIds(guids, "#logtable", transaction);
// Attribute, alarm, device and camera rows all need the generated event ids as foreign keys, so
// they can only be built after the ids are known.
DataTable additionalDataTable = converter.ConvertAdditionalData(guids, types[type]);
this.additionalDataInserter.Insert(additionalDataTable, sqlConnection, transaction, CurrentConfig.CommandTimeoutWriter);
if (type == typeof(LogAlarmContainer))
{
IContainerConverter<LogContainer> alarmConverter = new LogAlarmContainerConverter();
DataTable alarmTable = alarmConverter.Convert(guids, types[type]);
this.alarmInserter.Insert(alarmTable, sqlConnection, transaction, CurrentConfig.CommandTimeoutWriter);
}
this.InsertDevices(transaction, types[type], guids, this.sqlConnection);
this.InsertCameras(transaction, types[type], guids, this.sqlConnection);
}
// The storage check runs inside the same transaction as the insert, so its work is rolled back
// together with the data.
if (this.checkMemory)
{
this.ExecMemoryCheck(transaction);
CheckFillLevel(transaction, "#fillLevelTable");
}
// The temp tables are dropped explicitly because the connection may be pooled and the session
// could outlive this call.
this.DropTempTable("#fillLevelTable", transaction);
this.DropTempTable("#logtable", transaction);
// Only this line makes the batch permanent; any exception before it leaves nothing written.
transactionProvider.OnSuccess(transaction);
return true;
}
catch (Exception e)
{
// Logged before the rollback attempt so the original cause is kept even if the rollback fails too.
logger.Error("!LogbookDbInstalled: An exception of type " + e.GetType() + " was encountered while inserting the data. No record was written to database: " + e.Message);
if (transaction != null)
{
try
{
transactionProvider.OnFailure(transaction);
}
catch (Exception ex2)
{
if (transaction.Connection != null)
{
// This message carries the original exception's text, not the text of ex2.
logger.Error("An exception of type " + ex2.GetType() + " was encountered while attempting to roll back the transaction: " + e.Message);
}
}
}
// Rethrown after the rollback, so callers never see false; the return value is always true.
throw;
}
finally
{
// Closed on every path so that the next call can open the shared connection again.
if (this.sqlConnection.State != ConnectionState.Closed)
{
this.sqlConnection.Close();
}
if (transaction != null)
{
transaction.Dispose();
}
}
}
/// <summary>
/// Failures are only logged and the insert continues, so a failed storage check never aborts the
/// batch.
/// </summary>
private void ExecMemoryCheck(SqlTransaction transaction)
{
try
{
using (var com = new SqlCommand("MemoryCheck", sqlConnection, transaction))
{
com.CommandTimeout = CurrentConfig.CommandTimeoutWriter;
com.CommandType = CommandType.StoredProcedure;
com.ExecuteNonQuery();
}
}
catch (Exception e)
{
logger.Error("Exception during MemoryCheck: Fillstate of database is probably not adjusted.", e);
}
}
public IEnumerable<KeyValuePair<int, string>> GetAdditionalDataAttributes()
{
// Throws NullReferenceException until InsertContainer has run once, because attributesProvider is
// only created there.
return attributesProvider.GetAdditionalDataAttributes();
}
/// <summary>
/// Inserts the cameras.
/// </summary>
/// <param name="transaction">The Sql transaction.</param>
/// <param name="containers">The containers.</param>
/// <param name="guid2Id">The unique identifier to id map, which is used to get the Foreign key for the corresponding event id.</param>
/// <param name="con">The SQL connection.</param>
private void InsertCameras(SqlTransaction transaction, IList<LogContainer> containers, IDictionary<Guid, Int64> guid2Id, SqlConnection con)
{
LogCameraTriggeredConverter converter = new LogCameraTriggeredConverter();
IDictionary<Guid,IList<LogCameraTriggered>> map = GroupCamerasByContainer(containers);
DataTable bulk = converter.Convert(guid2Id, map);
this.cameraInserter.Insert(bulk, con, transaction, CurrentConfig.CommandTimeoutWriter);
}
/// <summary>
/// Inserts the devices.
/// </summary>
/// <param name="transaction">The Sql transaction.</param>
/// <param name="containers">The containers.</param>
/// <param name="guid2Id">The unique identifier to id map, which is used to get the Foreign key for the corresponding event id.</param>
/// <param name="con">The SQL connection.</param>
private void InsertDevices(SqlTransaction transaction, IList<LogContainer> containers, IDictionary<Guid, Int64> guid2Id, SqlConnection con)
{
LogDeviceConverter converter = new LogDeviceConverter();
IDictionary<Guid,IList<LogDevice>> map = GroupDevicesByContainer(containers);
DataTable bulk = converter.Convert(guid2Id, map);
this.deviceInserter.Insert(bulk, con, transaction, CurrentConfig.CommandTimeoutWriter);
}
/// <summary>
/// Group the triggered cameras by container.
/// </summary>
/// <param name="containers">The containers.</param>
/// <returns>The dictionary with the guid of the container and the list of triggered cameras contained by the container.</returns>
private static IDictionary<Guid, IList<LogCameraTriggered>> GroupCamerasByContainer(IList<LogContainer> containers)
{
// Keyed by EventGuid, so two containers with the same guid would collide; the result depends on
// Group, which is not part of this class.
return containers.Group(delegate(LogContainer container, out Guid eventGuid, out IEnumerable<LogCameraTriggered> devs)
{
eventGuid = container.EventGuid;
// Copied into a list so the converter works on a fixed snapshot of the cameras.
devs = new List<LogCameraTriggered>(container.GetCamerasTriggered());
});
}
/// <summary>
/// Group the devices by container.
/// </summary>
/// <param name="containers">The containers.</param>
/// <returns>The dictionary with the guid of the container and the list of devices contained by the container.</returns>
private static IDictionary<Guid, IList<LogDevice>> GroupDevicesByContainer(IList<LogContainer> containers)
{
return containers.Group(delegate(LogContainer container, out Guid eventGuid, out IEnumerable<LogDevice> devs)
{
eventGuid = container.EventGuid;
devs = new List<LogDevice>(container.GetDevices());
});
}
/// <summary>
/// Group the containers by type.
/// </summary>
/// <param name="containers">The containers.</param>
/// <returns>The dictionary with the type and the list of containers by type.</returns>
private static Dictionary<Type, IList<LogContainer>> GroupContainers(IEnumerable<LogContainer> containers)
{
return containers.Group(delegate(LogContainer cont, out Type key, out LogContainer result)
{
// Subclasses of LogAlarmContainer also fall under this key because of the is test.
if (cont is LogAlarmContainer)
{
key = typeof(LogAlarmContainer);
}
else
{
key = typeof(LogContainer);
}
result = cont;
});
}
/// <summary>
/// Checks the fill level.
/// </summary>
/// <param name="transaction">The SQL transaction.</param>
/// <param name="fillLevelTable">The name of the temp FillLevel table.</param>
private void CheckFillLevel(SqlTransaction transaction, string fillLevelTable)
{
// These stay 0 when the fill level table returns no row.
double totalSize;
double fillLevel;
double free;
double used;
double size;
int deleteCount;
bool result = GetFillLevel(fillLevelTable, transaction, out totalSize, out fillLevel, out free, out used, out size, out deleteCount);
if (result)
{
// The result is true whenever the aggregate query returns a row, even if #fillLevelTable is empty
// and all values are 0.
this.Logger.Info(string.Format("Delete of {0} Rows committed", deleteCount));
this.Logger.Info(string.Format("TotalSize: {0}, FullLevel: {1}, Free: {2}, Used: {3}, Size: {4}", totalSize, fillLevel, free, used, size));
}
}
/// <summary>
/// Drop the specified temporary table.
/// </summary>
/// <param name="tempTableName">The name of the temporary table.</param>
/// <param name="trans">The SQL Transaction.</param>
private void DropTempTable(string tempTableName, SqlTransaction trans)
{
// The table is emptied before it is dropped; both statements run inside the transaction.
this.ExecuteCommand(string.Format("TRUNCATE TABLE {0}", tempTableName), sqlConnection, trans);
this.ExecuteCommand(string.Format("DROP TABLE {0}", tempTableName), sqlConnection, trans);
}
/// <summary>
/// Gets the fill level.
/// </summary>
/// <param name="tableName">Name of the table.</param>
/// <param name="transaction">The transaction.</param>
/// <param name="totalSize">Size of the total.</param>
/// <param name="fullLevel">The full level.</param>
/// <param name="free">The free.</param>
/// <param name="usedKb">The used kb.</param>
/// <param name="size">The size.</param>
/// <param name="deleteCount">The delete count.</param>
private bool GetFillLevel(string tableName, SqlTransaction transaction, out double totalSize, out double fullLevel, out double free, out double usedKb, out double size, out int deleteCount)
{
totalSize = 0;
fullLevel = 0;
free = 0;
usedKb = 0;
size = 0;
deleteCount = 0;
bool result = false;
// The table may hold several rows. Sizes take the maximum, free space the minimum and delete
// counts the sum, giving one summary; for example, DeleteCount rows 10 and 5 report 15.
using (SqlCommand com = new SqlCommand(string.Format("SELECT MAX(TotalSize), MAX(FullLevel), MIN(Free), MAX(Used), MAX(Size), SUM(DeleteCount) FROM {0}", tableName), sqlConnection, transaction))
{
com.CommandTimeout = CurrentConfig.CommandTimeoutWriter;
using (SqlDataReader r = com.ExecuteReader())
{
if (r != null && r.Read())
{
totalSize = r.IsDBNull(0) ? 0 : r.GetDouble(0);
fullLevel = r.IsDBNull(1) ? 0 : r.GetDouble(1);
free = r.IsDBNull(2) ? 0 : r.GetDouble(2);
usedKb = r.IsDBNull(3) ? 0 : r.GetDouble(3);
size = r.IsDBNull(4) ? 0 : r.GetDouble(4);
// SUM over an int column yields int, which is why GetInt32 is used here.
deleteCount = r.IsDBNull(5) ? 0 : r.GetInt32(5);
result = true;
}
}
}
// Emptied after reading so a later check does not count these rows again.
this.ExecuteCommand(string.Format("TRUNCATE TABLE {0}", tableName), sqlConnection, transaction);
return result;
}
/// <summary>
/// Retrieves the ids that have been generated during insert.
/// </summary>
/// <param name="guid2Id">The unique identifier to id mapping.</param>
/// <param name="tableName">Name of the table that contains the inserted values.</param>
/// <param name="trans">The transaction.</param>
private void RetrieveGeneratedIds(IDictionary<Guid, Int64> guid2Id, string tableName, SqlTransaction trans)
{
// The count is executed and its result discarded.
using (var cmd = new SqlCommand(String.Format("SELECT COUNT (*) from {0}", tableName), this.sqlConnection, trans))
{
cmd.CommandTimeout = CurrentConfig.CommandTimeoutWriter;
cmd.ExecuteScalar();
}
using (var com = new SqlCommand(String.Format("SELECT Id, EventGuid FROM {0}", tableName), this.sqlConnection, trans))
{
com.CommandTimeout = CurrentConfig.CommandTimeoutWriter;
using (SqlDataReader r = com.ExecuteReader())
{
if (r != null)
{
while (r.Read())
{
// Add throws ArgumentException on a duplicate EventGuid, and that aborts the whole batch.
guid2Id.Add(r.GetGuid(1), r.GetInt64(0));
}
}
}
}
// Emptied so the next type group only sees its own generated ids.
this.ExecuteCommand(String.Format("TRUNCATE TABLE {0}", tableName), sqlConnection, trans);
}
/// <summary>
/// Executes the specified command.
/// </summary>
/// <param name="cmdText">The command text.</param>
/// <param name="con">The Sql connection.</param>
/// <param name="tx">The Sql transaction.</param>
private void ExecuteCommand(string cmdText, SqlConnection con, SqlTransaction tx)
{
using (var cmd = new SqlCommand(cmdText, con, tx))
{
cmd.CommandTimeout = CurrentConfig.CommandTimeoutWriter;
cmd.ExecuteNonQuery();
}
}
/// <summary>
/// Creates the temp table to get the insert ids.
/// </summary>
/// <param name="tempTableName">Name of the temporary table.</param>
/// <param name="trans">The transaction.</param>
private void CreateTempLogTable(string tempTableName, SqlTransaction trans)
{
StringBuilder logAlarmsTableBuilder = new StringBuilder();
logAlarmsTableBuilder.AppendFormat("CREATE TABLE {0} ", tempTableName);
// Both columns are NOT NULL; the insert that fills this table must supply an Id and an EventGuid
// for every item.
logAlarmsTableBuilder.Append("([Id] [bigint]  NOT NULL, [EventGuid] [uniqueidentifier] NOT NULL)");
this.ExecuteCommand(logAlarmsTableBuilder.ToString(), sqlConnection, trans);
}
/// <summary>
/// Creates a temp table for the fill levels.
/// </summary>
/// <param name="tempTableName">Name of the temporary table.</param>
/// <param name="trans">The transaction.</param>
private void CreateTempFillLevelTable(string tempTableName, SqlTransaction trans)
{
StringBuilder logTableBuilder = new StringBuilder();
logTableBuilder.AppendFormat("CREATE TABLE {0} ", tempTableName);
// The Date column is a rowversion, filled by the server, so inserts into this table leave it out.
logTableBuilder.Append("( TotalSize [float], FullLevel [float], Free [float], Used [Float], Size [float], DeleteCount [int], Date [TimeStamp])");
this.ExecuteCommand(logTableBuilder.ToString(), sqlConnection, trans);
}
}
}
