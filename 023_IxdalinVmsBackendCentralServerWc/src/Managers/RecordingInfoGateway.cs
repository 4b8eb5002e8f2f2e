/*
 * Stores recording metadata and per-camera recording state in a local SQL Server Compact database
 * file under the machine-wide application data folder. The constructor sets up the database. If
 * the file is absent it creates it with the current schema. If the file has the older single-table
 * layout it migrates that data into the current two tables. In both cases it records a schema
 * version, and a flag set from that version gates every public method. All reads and writes share
 * one lazily opened connection guarded by a single lock, and writes run in a transaction that is
 * rolled back on failure before the exception is rethrown. Searches go through GetDataFromDb,
 * which splits requested ids into batches and calls ReadRecordingsInfo per batch until the result
 * cap is reached. After each insert, the oldest recording is pruned once the identity range grows
 * past MaxRecCount.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using Ixdalin.Utilities;
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using log4net;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DeviceControlService.Controllers.Managers
{
    /* INVARIANTS:
     * 1) Empty string for null in input and output strings is not OK
     * 2) In case of old database available old data are kept in new database, old database is deleted 
    */
    internal class RecordingInfoGateway : IRecordingInfoGateway, IDisposable
    {
        /// <summary>
        /// Filter set passed from GetRecordingsInfo through GetDataFromDb to ReadRecordingsInfo.
        /// Because it is a struct, each method works on its own copy, so setting Ids and
        /// AllowedEntriesCount per batch never changes the caller's value.
        /// </summary>
        private struct SearchCriteria
        {
            /// <summary>
            /// Comma-joined, single-quoted GUID strings for one batch, spliced directly into the IN
            /// list of the search query; null or empty means no id filter.
            /// </summary>
            public string Ids { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// Both time bounds compare against StartTimeInUtc and are inclusive; a null bound is
            /// ignored by the query.
            /// </summary>
            public DateTime? TriggeredAfter { get; set; }
            public DateTime? TriggeredBefore { get; set; }
            public Guid? UserGroupId { get; set; }
            public string UserName { get; set; }
            /// <summary>
            /// When true, a second query loads the RecordingCameraInfo rows of the recordings found
            /// and attaches them as Cameras.
            /// </summary>
            public bool ReadRelatedInfo { get; set; }
            /// <summary>
            /// Remaining room under MaxObtainedEntriesCount; ReadRecordingsInfo stops adding rows
            /// once its result reaches this count. Example: after a first batch returns 950
            /// recordings, the next batch gets 50.
            /// </summary>
            public int AllowedEntriesCount { get; set; }
        }

        private static readonly ILog Logger = LogManager.GetLogger(typeof(RecordingInfoGateway));
        private const string ServerDataPath = @"Ixdalin\VMS\ServerData";
        private const string DatabaseFileName = "RecordingStateDB.sdf";
        /// <summary>
        /// {0} receives the folder and {1} the file name; the size options limit the database file
        /// and its buffer.
        /// </summary>
        private const string ConnectionStringTemplate = "Data Source='{0}\\{1}'; Max Database Size = 4000; Max Buffer Size = 1024; ";
        /// <summary>
        /// Resolved once per process from the machine-wide application data folder, so every
        /// instance uses the same database file.
        /// </summary>
        private static readonly string DatabasePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ServerDataPath);
        private static readonly string ConnectionString = string.Format(ConnectionStringTemplate, DatabasePath, DatabaseFileName);
        /// <summary>
        /// Threshold for the span of RecordingInfoId values checked by
        /// MaxReachedDeleteOldestEntries after each insert.
        /// </summary>
        private const int MaxRecCount = 5000000;
        /// <summary>
        /// Cap on recordings returned by one GetRecordingsInfo call, used both as the TOP value of
        /// the search query and as the total across all batches.
        /// </summary>
        private const int MaxObtainedEntriesCount = 1000;
        /// <summary>
        /// Set true only when CreateSchema completes or the stored schema version equals
        /// SchemaVersionValue; while false, every public data method throws from
        /// ValidateSchemaOrThrow.
        /// </summary>
        private bool isSchemaValid;

        /// <summary>
        /// Its presence tells UpdateDatabase that the current layout exists; its absence is taken
        /// as the older CameraRecordingInfo layout and triggers migration.
        /// </summary>
        private const string MetaAttributesTableName = "MetaAttributes";
        private const string IdsSeparator = ",";
        /// <summary>
        /// Number of ids per query in GetDataFromDb, which bounds the length of each IN list.
        /// </summary>
        private const int MaxBatchSize = 200;

        // Database version history:
        // 1 -> GARTEVO 7.0 Initial
        private const string SchemaVersionName = "SchemaVersion";
        /// <summary>
        /// Written into MetaAttributes when the schema is created and compared on startup; a
        /// different stored value, or none at all, leaves the gateway unusable.
        /// </summary>
        private const int SchemaVersionValue = 1;

        /// <summary>
        /// Run in this order by CreateSchema, which inserts migration steps before index 1 and
        /// index 4, so reordering entries changes when old data are copied. RecordingInfoId is an
        /// identity used for ordering and pruning, while RecordingId is the key; deleting a
        /// recording removes its camera rows through the cascading foreign key.
        /// </summary>
        private static readonly string[] CreateSchemaStmts = {
            @"CREATE TABLE RecordingInfo
            (
	            RecordingInfoId BIGINT IDENTITY (1, 1) NOT NULL,
	            RecordingId     UNIQUEIDENTIFIER NOT NULL,
				Name            NVARCHAR(50) NULL,
                UserGroupId     UNIQUEIDENTIFIER NULL,
                UserName        NVARCHAR(50) NULL,
                Type            TINYINT NOT NULL,
                StartTimeInUtc  DATETIME NOT NULL,
                StopTimeInUtc   DATETIME NULL,
	            CONSTRAINT PKRecordingInfo PRIMARY KEY (RecordingId)
            )", @"CREATE UNIQUE INDEX 
            IXRank ON RecordingInfo 
            (
	            RecordingInfoId ASC
            )", @"CREATE INDEX 
            IXStartStopTime ON RecordingInfo 
            (
                StartTimeInUtc,
                StopTimeInUtc
            )", @"CREATE TABLE RecordingCameraInfo
            (
	            RecordingCameraInfoId   BIGINT IDENTITY (1, 1) NOT NULL,
	            RecordingId             UNIQUEIDENTIFIER NOT NULL,
	            CameraId                UNIQUEIDENTIFIER NOT NULL,
                PreEventTime            INT NOT NULL,
                PostEventTime           INT NULL,
                State                   TINYINT NULL,
                FailureReason           NVARCHAR(100) NULL,
	            CONSTRAINT PKRecordingCameraInfo PRIMARY KEY (RecordingCameraInfoId),
	            CONSTRAINT FKRecordingCameraInfo_RecordingInfo FOREIGN KEY (RecordingId) 
                REFERENCES RecordingInfo (RecordingId) 
                ON DELETE CASCADE
            )", @"CREATE INDEX 
            IXRecordingIdCameraId ON RecordingCameraInfo 
            (
	            RecordingId,
                CameraId
            )", @"CREATE TABLE MetaAttributes
            (
                MetaAttributesId    INT IDENTITY (1, 1) NOT NULL,
                Name                NVARCHAR(50) NOT NULL,
                Value               INT NOT NULL,
                CONSTRAINT PKMetaAttributes PRIMARY KEY (MetaAttributesId)
            )"};

        /// <summary>
        /// Index 0 inserts a recording, index 1 one camera row under that recording, index 2 a
        /// name/value pair into MetaAttributes.
        /// </summary>
        private static readonly string[] InsertStmts = {
            @"INSERT INTO RecordingInfo
            (
                RecordingId,
                Name,
                UserGroupId,
                UserName,
                Type,
                StartTimeInUtc,
                StopTimeInUtc
            )
            VALUES
            (
                @RecordingId,
                @Name,
                @UserGroupId,
                @UserName,
                @Type,
                @StartTimeInUtc,
                @StopTimeInUtc
            )", @"INSERT INTO RecordingCameraInfo
            (
                RecordingId,
                CameraId,
                PreEventTime,
                PostEventTime,
                State,
                FailureReason
            )
            VALUES
            (
                @RecordingId,
                @CameraId,
                @PreEventTime,
                @PostEventTime,
                @State,
                @FailureReason
            )", @"INSERT INTO MetaAttributes
            (
                Name,
                Value
            )
            VALUES
            (
                @Name,
                @Value
            )" };

        /// <summary>
        /// Index 0 changes only the start and stop times of a recording; index 1 updates one camera
        /// row matched by recording and camera id and leaves FailureReason as stored.
        /// </summary>
        private static readonly string[] UpdateStmts = {
            @"UPDATE RecordingInfo
            SET
	            StartTimeInUtc = @StartTimeInUtc,
	            StopTimeInUtc = @StopTimeInUtc
            WHERE
                RecordingId = @RecordingId", @"UPDATE RecordingCameraInfo
            SET
                PreEventTime = @PreEventTime, 
                PostEventTime = @PostEventTime,
                State = @State
            WHERE 
                RecordingId = @RecordingId AND
                CameraId = @CameraId" };

        private static readonly string[] SelectStmts = {
            @"SELECT TOP (@MaxObtainedEntriesCount)
                RecordingId,
                Name,
                UserGroupId,
                UserName,
                Type,
                StartTimeInUtc,
                StopTimeInUtc
            FROM
                RecordingInfo
            WHERE
                (@RecordingIds IS NULL OR RecordingId IN ({0})) AND
                (@Name IS NULL OR Name = @Name) AND
                (@TriggeredAfter IS NULL OR StartTimeInUtc >= @TriggeredAfter) AND
                (@TriggeredBefore IS NULL OR StartTimeInUtc <= @TriggeredBefore) AND
                (@UserGroupId IS NULL OR UserGroupId = @UserGroupId) AND
                (@UserName IS NULL OR UserName = @UserName)
            ORDER BY StartTimeInUtc DESC", @"SELECT
                Type
            FROM 
	            RecordingInfo
            WHERE 
	            RecordingId = @RecordingId", @"SELECT 
                COUNT(*)
            FROM 
                RecordingInfo
            WHERE 
	            RecordingId = @RecordingId", @"SELECT
                RecordingId,
                CameraId,
                PreEventTime,
                PostEventTime,
                State,
                FailureReason
            FROM
                RecordingCameraInfo
            WHERE
                RecordingId IN ({0})", @"SELECT 
	            COUNT(*) 
            FROM RecordingInfo AS ri
            INNER JOIN RecordingCameraInfo AS rci ON ri.RecordingId = rci.RecordingId
            WHERE 
	            ri.StopTimeInUtc IS NULL AND
	            ri.StartTimeInUtc >= @EarliestRecordingStartTime AND
                rci.CameraId = @CameraId AND
                (rci.State IS NULL OR @State IS NULL OR rci.State = @State)", @"SELECT 1
            FROM
                Information_Schema.Tables
            WHERE
                TABLE_TYPE = 'TABLE' AND
                TABLE_NAME = @tableName", @"SELECT Value
            FROM
                MetaAttributes
            WHERE
                Name = @Name" };
        /// <summary>
        /// Removes the table of the older layout once its rows have been copied during migration.
        /// </summary>
        private static readonly string[] DropStmts = { @"DROP TABLE CameraRecordingInfo" };

        private static readonly string[] MaxReachedDeleteOldestEntriesStmts = { @"DELETE 
            FROM 
	            RecordingInfo
            WHERE
                RecordingInfoId IN (SELECT MIN(RecordingInfoId) FROM RecordingInfo)
	            AND EXISTS
		            (
			            SELECT * 
			            FROM
			            (
				            SELECT (MaxRank - MinRank + 1) AS InfoCount FROM
					            (SELECT MIN(RecordingInfoId) AS MinRank FROM RecordingInfo) as MinInfo,
					            (SELECT MAX(RecordingInfoId) AS MaxRank FROM RecordingInfo) as MaxInfo
			            ) AS RecordingInfo
			            WHERE InfoCount IS NOT NULL AND InfoCount > @MaxEntryCount
		            )" };

        /// <summary>
        /// Migration copies. Index 0 collapses the old per-camera rows into one RecordingInfo row
        /// per recording id and type, taking the earliest start and latest stop, with name and user
        /// columns left NULL. Index 1 copies every camera row with State and FailureReason left
        /// NULL.
        /// </summary>
        private static readonly string[] BulkInsertStmts = { @"INSERT INTO RecordingInfo
            (
                RecordingId,
                Type,
                StartTimeInUtc,
                StopTimeInUtc
            )
            SELECT
                RecordingId,
                RecordingType,
                MIN(RecordingStartTimeInUtc),
                MAX(RecordingStopTimeInUtc)
            FROM
                CameraRecordingInfo
            GROUP BY
                RecordingId, RecordingType", @"INSERT INTO RecordingCameraInfo
            (
                RecordingId,
                CameraId,
                PreEventTime,
                PostEventTime
            )
            SELECT
                RecordingId,
                CameraId,
                PreEventTime,
                PostEventTime
            FROM
                CameraRecordingInfo" };

        /// <summary>
        /// Backing field for DatabaseConnection; used only inside lockObject and disposed by
        /// Dispose.
        /// </summary>
        private SqlCeConnection databaseConnection;
        /// <summary>
        /// Lazily opens the shared connection on first use and opens a new one whenever the current
        /// one is not in the Open state.
        /// </summary>
        private SqlCeConnection DatabaseConnection
        {
            get
            {
                // Covers both the first call and a connection that has dropped out of the Open
                // state; the field is replaced by a freshly opened connection.
                if (databaseConnection == null || databaseConnection.State != ConnectionState.Open)
                {
                    Logger.InfoFormat("RecordingStateDB database: create connection and open it");
                    databaseConnection = new SqlCeConnection(ConnectionString);
                    databaseConnection.Open();
                }
                return databaseConnection;
            }
        }
        /// <summary>
        /// Serializes every use of the shared connection. Monitor locks are reentrant, so
        /// CreateRecordingInfo can call MaxReachedDeleteOldestEntries while already holding it.
        /// </summary>
        private readonly object lockObject = new object();

        //ctor for shared access to recording info database
        public RecordingInfoGateway()
        {
            try
            {
                Logger.InfoFormat("RecordingInfoStorage: create database directory: {0} ", DatabasePath);
                // Creating a directory that already exists does nothing, so this runs safely on
                // every construction.
                Directory.CreateDirectory(DatabasePath);
                // The file's existence decides between building a new database and checking the
                // existing one.
                if (!File.Exists(System.IO.Path.Combine(DatabasePath, DatabaseFileName)))
                {
                    Logger.InfoFormat("RecordingInfoStorage: create database: {0}\\{1} ", DatabasePath, DatabaseFileName);
                    CreateDatabase();
                }
                else
                {
                    Logger.InfoFormat("RecordingInfoStorage: update database: {0}\\{1} ", DatabasePath, DatabaseFileName);
                    UpdateDatabase();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so construction does not fail on database
                // problems; isSchemaValid then stays false and later calls throw in
                // ValidateSchemaOrThrow.
                Logger.ErrorFormat("RecordingInfoStorage: create database failed: {0} ", ex);
            }
        }

        /// <summary>
        /// Only logs; the static fields above are initialized before this body runs.
        /// </summary>
        static RecordingInfoGateway()
        {
            Logger.InfoFormat("static RecordingInfoStorage: initialize");
            Logger.InfoFormat("Static RecordingInfoStorage: ConnectionString: {0} ", ConnectionString);
        }

        /// <summary>
        /// Creates an empty database file, then builds the current schema without migration.
        /// Exceptions are logged by message only and not rethrown, so a failure before CreateSchema
        /// finishes leaves isSchemaValid false.
        /// </summary>
        private void CreateDatabase()
        {
            try
            {
                Logger.Info("Create database.");
                using (SqlCeEngine engine = new SqlCeEngine(ConnectionString))
                {
                    engine.CreateDatabase();
                }

                Logger.Info("Create database schema.");
                CreateSchema(false);
            }
            catch (Exception e)
            {
                Logger.ErrorFormat("Exception {0}", e.Message);
            }
        }

        /// <summary>
        /// A file without MetaAttributes is migrated from the older layout. Otherwise the stored
        /// version must equal SchemaVersionValue. A missing version row reads as 0 and so counts as
        /// invalid, and no step here upgrades one numbered version to another.
        /// </summary>
        private void UpdateDatabase()
        {
            try
            {
                if (!TableExists(MetaAttributesTableName))
                {
                    Logger.Info("Update database schema: add new tables, migrate historical data, drop old tables).");
                    CreateSchema(true);
                }
                else
                {
                    int actualSchemaVersion = GetMetaAttribute(SchemaVersionName);
                    isSchemaValid = (actualSchemaVersion == SchemaVersionValue);
                    if (isSchemaValid)
                    {
                        Logger.Info("No need to update database schema, schema is actual.");
                    }
                    else
                    {
                        Logger.InfoFormat("Database schema is not valid. Current DB schema version = {0}, GARTEVO version = {1}", actualSchemaVersion, SchemaVersionValue);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.ErrorFormat("Exception {0}", e.Message);
            }
        }

        public void CreateRecordingInfo(ServerSdkRecordingInfo recordingInfo)
        {
            ValidateSchemaOrThrow();

            lock (lockObject)
            {
                using (var cmd = new SqlCeCommand(InsertStmts[0], DatabaseConnection))
                {
                    try
                    {
                        // Begun before any statement so the recording row and its camera rows
                        // commit together.
                        cmd.Transaction = DatabaseConnection.BeginTransaction();
                        cmd.Parameters.Add("@RecordingId", SqlDbType.UniqueIdentifier);
                        cmd.Parameters.Add("@Name", SqlDbType.NVarChar, 50);
                        cmd.Parameters.Add("@UserGroupId", SqlDbType.UniqueIdentifier);
                        cmd.Parameters.Add("@UserName", SqlDbType.NVarChar, 50);
                        cmd.Parameters.Add("@Type", SqlDbType.TinyInt);
                        cmd.Parameters.Add("@StartTimeInUtc", SqlDbType.DateTime);
                        cmd.Parameters.Add("@StopTimeInUtc", SqlDbType.DateTime);
                        cmd.Prepare();

                        cmd.Parameters["@RecordingId"].Value = recordingInfo.RecordingId;
                        if (recordingInfo.Name == null)
                        {
                            cmd.Parameters["@Name"].Value = DBNull.Value;
                        }
                        else
                        {
                            cmd.Parameters["@Name"].Value = recordingInfo.Name;
                        }
                        // Nullable inputs map to the matching Sql type's Null so the column
                        // receives NULL; strings use DBNull for the same purpose.
                        cmd.Parameters["@UserGroupId"].Value = recordingInfo.UserGroupId.HasValue ? new System.Data.SqlTypes.SqlGuid(recordingInfo.UserGroupId.Value) : System.Data.SqlTypes.SqlGuid.Null;
                        if (recordingInfo.UserName == null)
                        {
                            cmd.Parameters["@UserName"].Value = DBNull.Value;
                        }
                        else
                        {
                            cmd.Parameters["@UserName"].Value = recordingInfo.UserName;
                        }
                        // Stored as TINYINT, so the enum is written as its byte value and read
                        // back by the same cast.
                        cmd.Parameters["@Type"].Value = (Byte)recordingInfo.RecordingType;
                        cmd.Parameters["@StartTimeInUtc"].Value = recordingInfo.StartTimeInUtc;
                        cmd.Parameters["@StopTimeInUtc"].Value = recordingInfo.StopTimeInUtc.HasValue ? new System.Data.SqlTypes.SqlDateTime(recordingInfo.StopTimeInUtc.Value) : System.Data.SqlTypes.SqlDateTime.Null;
                        cmd.ExecuteNonQuery();

                        cmd.CommandText = InsertStmts[1];
                        cmd.Parameters.Add("@CameraId", SqlDbType.UniqueIdentifier);
                        cmd.Parameters.Add("@PreEventTime", SqlDbType.Int);
                        cmd.Parameters.Add("@PostEventTime", SqlDbType.Int);
                        cmd.Parameters.Add("@State", SqlDbType.TinyInt);
                        cmd.Parameters.Add("@FailureReason", SqlDbType.NVarChar, 100);
                        cmd.Prepare();

                        foreach (var recordingCameraInfo in recordingInfo.Cameras)
                        {
                            cmd.Parameters["@CameraId"].Value = recordingCameraInfo.CameraId;
                            // Durations are stored as whole seconds; Convert.ToInt32 rounds to the
                            // nearest integer with ties to even, e.g. 2.5 s becomes 2 and 3.5 s
                            // becomes 4.
                            cmd.Parameters["@PreEventTime"].Value = Convert.ToInt32(recordingCameraInfo.PreEventTime.TotalSeconds);
                            cmd.Parameters["@PostEventTime"].Value = recordingCameraInfo.PostEventTime.HasValue ? new System.Data.SqlTypes.SqlInt32(Convert.ToInt32(recordingCameraInfo.PostEventTime.Value.TotalSeconds)) : System.Data.SqlTypes.SqlInt32.Null;
                            cmd.Parameters["@State"].Value = recordingCameraInfo.State.HasValue ? new System.Data.SqlTypes.SqlByte((Byte)recordingCameraInfo.State.Value) : System.Data.SqlTypes.SqlByte.Null;
                            if (recordingCameraInfo.FailureReason == null)
                            {
                                cmd.Parameters["@FailureReason"].Value = DBNull.Value;
                            }
                            else
                            {
                                cmd.Parameters["@FailureReason"].Value = recordingCameraInfo.FailureReason;
                            }
                            cmd.ExecuteNonQuery();
                        }
                        cmd.Transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorFormat("Insert failed rollback: {0} ", ex);
                        // A failure inside Rollback is ignored so that the original exception is
                        // the one rethrown.
                        try { cmd.Transaction.Rollback(); }
                        catch { }
                        throw;
                    }

                    // Runs after the commit and outside the try, so a pruning failure reaches the
                    // caller even though the new recording is already stored. It removes at most
                    // one oldest recording per insert.
                    MaxReachedDeleteOldestEntries(MaxReachedDeleteOldestEntriesStmts[0]);
                }
            }
        }

        /// <summary>
        /// Rewrites start and stop times plus each camera's timing and state in one transaction;
        /// name, user fields, type and FailureReason stay unchanged. Rows are matched by id, so an
        /// unknown recording or camera updates nothing and no camera row is added.
        /// </summary>
        public void UpdateRecordingInfo(ServerSdkRecordingInfo recordingInfo)
        {
            ValidateSchemaOrThrow();

            lock (lockObject)
            {
                using (var cmd = new SqlCeCommand(UpdateStmts[0], DatabaseConnection))
                {
                    try
                    {
                        cmd.Transaction = DatabaseConnection.BeginTransaction();
                        cmd.Parameters.Add("@RecordingId", SqlDbType.UniqueIdentifier);
                        cmd.Parameters.Add("@StartTimeInUtc", SqlDbType.DateTime);
                        cmd.Parameters.Add("@StopTimeInUtc", SqlDbType.DateTime);
                        cmd.Prepare();

                        cmd.Parameters["@RecordingId"].Value = recordingInfo.RecordingId;
                        cmd.Parameters["@StartTimeInUtc"].Value = recordingInfo.StartTimeInUtc;
                        cmd.Parameters["@StopTimeInUtc"].Value = recordingInfo.StopTimeInUtc.HasValue ? new System.Data.SqlTypes.SqlDateTime(recordingInfo.StopTimeInUtc.Value) : System.Data.SqlTypes.SqlDateTime.Null;
                        cmd.ExecuteNonQuery();

                        cmd.CommandText = UpdateStmts[1];
                        cmd.Parameters.Add("@CameraId", SqlDbType.UniqueIdentifier);
                        cmd.Parameters.Add("@PreEventTime", SqlDbType.Int);
                        cmd.Parameters.Add("@PostEventTime", SqlDbType.Int);
                        cmd.Parameters.Add("@State", SqlDbType.TinyInt);
                        cmd.Prepare();

                        foreach (var recordingCameraInfo in recordingInfo.Cameras)
                        {
                            cmd.Parameters["@CameraId"].Value = recordingCameraInfo.CameraId;
                            // Same whole-second rounding as on insert.
                            cmd.Parameters["@PreEventTime"].Value = Convert.ToInt32(recordingCameraInfo.PreEventTime.TotalSeconds);
                            cmd.Parameters["@PostEventTime"].Value = recordingCameraInfo.PostEventTime.HasValue ? new System.Data.SqlTypes.SqlInt32(Convert.ToInt32(recordingCameraInfo.PostEventTime.Value.TotalSeconds)) : System.Data.SqlTypes.SqlInt32.Null;
                            cmd.Parameters["@State"].Value = recordingCameraInfo.State.HasValue ? new System.Data.SqlTypes.SqlByte((Byte)recordingCameraInfo.State.Value) : System.Data.SqlTypes.SqlByte.Null;
                            cmd.ExecuteNonQuery();
                        }
                        cmd.Transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorFormat("Update failed rollback: {0} ", ex);
                        try { cmd.Transaction.Rollback(); }
                        catch { }
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Bundles the filters into a SearchCriteria and passes the ids to GetDataFromDb, which
        /// queries through ReadRecordingsInfo. A null or empty recordingIds applies no id filter,
        /// and at most MaxObtainedEntriesCount recordings are returned.
        /// </summary>
        public IEnumerable<ServerSdkRecordingInfo> GetRecordingsInfo(Guid[] recordingIds, string name, DateTime? triggeredAfter, DateTime? triggeredBefore, Guid? userGroupId, string userName, bool readRecordingCamerasInfo)
        {
            ValidateSchemaOrThrow();

            var searchCriteria = new SearchCriteria
            {
                Name = name,
                TriggeredAfter = triggeredAfter,
                TriggeredBefore = triggeredBefore,
                UserGroupId = userGroupId,
                UserName = userName,
                ReadRelatedInfo = readRecordingCamerasInfo
            };

            return GetDataFromDb(recordingIds, searchCriteria, ReadRecordingsInfo);
        }

        /// <summary>
        /// Returns one count per entry of cameraIds, in the same order. Each count covers
        /// recordings that have no stop time, started at or after earliestRecordingStartTime and
        /// include that camera. A null recordingCameraState counts all states; otherwise rows with
        /// a matching or NULL state count, and an empty cameraIds yields an empty list.
        /// </summary>
        public IEnumerable<int> GetIncompleteRecordingInfoCount(IList<InstanceId> cameraIds, DateTime earliestRecordingStartTime, RecordingCameraState? recordingCameraState)
        {
            ValidateSchemaOrThrow();

            lock (lockObject)
            {
                using (var cmd = new SqlCeCommand(SelectStmts[4], DatabaseConnection))
                {
                    try
                    {
                        cmd.Parameters.Add("@EarliestRecordingStartTime", SqlDbType.DateTime);
                        cmd.Parameters.Add("@CameraId", SqlDbType.UniqueIdentifier);
                        cmd.Parameters.Add("@State", SqlDbType.TinyInt);
                        cmd.Prepare();

                        var result = new List<int>();
                        cmd.Parameters["@EarliestRecordingStartTime"].Value = earliestRecordingStartTime;
                        // Start time and state are the same for every camera, so only @CameraId
                        // changes inside the loop.
                        cmd.Parameters["@State"].Value = recordingCameraState.HasValue ? new System.Data.SqlTypes.SqlByte((Byte)recordingCameraState.Value) : System.Data.SqlTypes.SqlByte.Null;
                        foreach (var cameraId in cameraIds)
                        {
                            cmd.Parameters["@CameraId"].Value = cameraId.ObjectId;
                            var count = (int)cmd.ExecuteScalar();
                            result.Add(count);
                        }

                        return result;
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorFormat("Get failed: {0} ", ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the stored type byte and casts it to TrackerRecordingType. For an unknown id,
        /// ExecuteScalar yields null, the unboxing throws, and the exception is logged and
        /// rethrown.
        /// </summary>
        public TrackerRecordingType GetRecordingType(Guid recordingId)
        {
            ValidateSchemaOrThrow();

            lock (lockObject)
            {
                using (var cmd = new SqlCeCommand(SelectStmts[1], DatabaseConnection))
                {
                    try
                    {
                        cmd.Parameters.Add("@RecordingId", SqlDbType.UniqueIdentifier);
                        cmd.Prepare();
                        cmd.Parameters["@RecordingId"].Value = recordingId;
                        return (TrackerRecordingType)(byte)cmd.ExecuteScalar();
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorFormat("Get failed: {0} ", ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// RecordingId is the primary key, so the count is 0 or 1 and the result is true only when
        /// a row exists.
        /// </summary>
        public bool IsRecordingIdAlreadyUsed(Guid recordingId)
        {
            ValidateSchemaOrThrow();

            lock (lockObject)
            {
                using (var cmd = new SqlCeCommand(SelectStmts[2], DatabaseConnection))
                {
                    try
                    {
                        cmd.Parameters.Add("@RecordingId", SqlDbType.UniqueIdentifier);
                        cmd.Prepare();

                        cmd.Parameters["@RecordingId"].Value = recordingId;
                        return ((int)cmd.ExecuteScalar() > 0);
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorFormat("Get failed: {0} ", ex);
                        throw;
                    }
                }
            }
        }

        // CAVEAT: sql injection (!): Insert new statements carefully paying special attention to the definition of SelectStmts
        // Select statement for recordings that started AFTER TriggeredAfter(!)
        private IEnumerable<ServerSdkRecordingInfo> ReadRecordingsInfo(SearchCriteria searchCriteria)
        {
            // Runs one search for a single id batch and, when asked, loads camera rows for the
            // recordings found. It uses the shared connection without taking lockObject itself,
            // relying on GetDataFromDb holding it.
            var result = new List<ServerSdkRecordingInfo>();
            SqlCeDataReader reader = null;
            using (var cmd = new SqlCeCommand(SelectStmts[0], DatabaseConnection))
            {
                try
                {
                    cmd.Parameters.Add("@MaxObtainedEntriesCount", SqlDbType.Int);
                    cmd.Parameters.Add("@RecordingIds", SqlDbType.UniqueIdentifier);
                    cmd.Parameters.Add("@Name", SqlDbType.NVarChar);
                    cmd.Parameters.Add("@TriggeredAfter", SqlDbType.DateTime);
                    cmd.Parameters.Add("@TriggeredBefore", SqlDbType.DateTime);
                    cmd.Parameters.Add("@UserGroupId", SqlDbType.UniqueIdentifier);
                    cmd.Parameters.Add("@UserName", SqlDbType.NVarChar);
                    cmd.Prepare();

                    // With no ids, {0} gets a quoted empty GUID only to keep the IN list valid,
                    // and a NULL @RecordingIds makes the id clause true for every row. With ids,
                    // @RecordingIds gets a non-null value so that the IN list does the filtering.
                    if (string.IsNullOrEmpty(searchCriteria.Ids))
                    {
                        cmd.CommandText = string.Format(SelectStmts[0], $"'{Guid.Empty}'");
                        cmd.Parameters["@RecordingIds"].Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.CommandText = string.Format(SelectStmts[0], searchCriteria.Ids);
                        cmd.Parameters["@RecordingIds"].Value = Guid.Empty;
                    }
                    // The query returns at most this many rows, newest StartTimeInUtc first.
                    cmd.Parameters["@MaxObtainedEntriesCount"].Value = MaxObtainedEntriesCount;
                    if (null == searchCriteria.Name)
                    {
                        cmd.Parameters["@Name"].Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters["@Name"].Value = searchCriteria.Name;
                    }
                    cmd.Parameters["@TriggeredAfter"].Value = searchCriteria.TriggeredAfter.HasValue ? new System.Data.SqlTypes.SqlDateTime(searchCriteria.TriggeredAfter.Value) : System.Data.SqlTypes.SqlDateTime.Null;
                    cmd.Parameters["@TriggeredBefore"].Value = searchCriteria.TriggeredBefore.HasValue ? new System.Data.SqlTypes.SqlDateTime(searchCriteria.TriggeredBefore.Value) : System.Data.SqlTypes.SqlDateTime.Null;
                    cmd.Parameters["@UserGroupId"].Value = searchCriteria.UserGroupId.HasValue ? new System.Data.SqlTypes.SqlGuid(searchCriteria.UserGroupId.Value) : System.Data.SqlTypes.SqlGuid.Null;
                    if (null == searchCriteria.UserName)
                    {
                        cmd.Parameters["@UserName"].Value = DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters["@UserName"].Value = searchCriteria.UserName;
                    }

                    reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        // Stops at the allowance from GetDataFromDb, which can be below 1000 for
                        // later batches; an allowance of 50 keeps the 50 newest rows of this
                        // batch.
                        if (result.Count == searchCriteria.AllowedEntriesCount)
                        {
                            break;
                        }
                        var recordingId = (Guid)reader["RecordingId"];
                        var recordingType = (TrackerRecordingType)(byte)reader["Type"];
                        // Stored DATETIME values carry no kind, so they are marked UTC when read.
                        var startTimeInUtc = DateTime.SpecifyKind((DateTime)reader["StartTimeInUtc"], DateTimeKind.Utc);
                        // DBNull columns map back to null, the reverse of how the insert wrote
                        // them.
                        var recordingInfo = new ServerSdkRecordingInfo(recordingId, recordingType, startTimeInUtc)
                        {
                            Name = DBNull.Value.Equals(reader["Name"]) ? null : (string)reader["Name"],
                            UserGroupId = DBNull.Value.Equals(reader["UserGroupId"]) ? null : (Guid?)reader["UserGroupId"],
                            UserName = DBNull.Value.Equals(reader["UserName"]) ? null : (string)reader["UserName"],
                            StopTimeInUtc = DBNull.Value.Equals(reader["StopTimeInUtc"]) ? null : DateTime.SpecifyKind((DateTime)reader["StopTimeInUtc"], DateTimeKind.Utc)
                        };
                        result.Add(recordingInfo);
                    }

                    // Skipped when nothing was found, so the camera query never runs with an empty
                    // IN list.
                    if (searchCriteria.ReadRelatedInfo && result.Count > 0)
                    {
                        var recordingIdToAssociatedCameraInfo = new Dictionary<Guid, List<RecordingCameraInfo>>();
                        List<string> listIds = new List<string>();
                        foreach (var recordingInfo in result)
                        {
                            listIds.Add($"'{recordingInfo.RecordingId}'");
                        }

                        // The IN list holds only the ids just read, so only their camera rows are
                        // loaded.
                        string ids = string.Join(",", listIds.ToArray());
                        cmd.CommandText = string.Format(SelectStmts[3], ids);
                        // The first reader is disposed before the same command executes again.
                        reader.Dispose();
                        reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            var recordingId = (Guid)reader["RecordingId"];
                            var cameraId = (Guid)reader["CameraId"];
                            // PreEventTime and PostEventTime are whole seconds, as written by the
                            // insert and update.
                            var preEventTime = new TimeSpan(0, 0, 0, (int)reader["PreEventTime"]);
                            var recordingCameraInfo = new RecordingCameraInfo(cameraId, preEventTime)
                            {
                                PostEventTime = DBNull.Value.Equals(reader["PostEventTime"]) ? null : new TimeSpan(0, 0, 0, (int)reader["PostEventTime"]),
                                State = DBNull.Value.Equals(reader["State"]) ? null : (RecordingCameraState)(byte)reader["State"],
                                FailureReason = DBNull.Value.Equals(reader["FailureReason"]) ? null : (string)reader["FailureReason"],
                            };

                            // Groups camera rows by recording, keeping the order in which they are
                            // read.
                            if (recordingIdToAssociatedCameraInfo.ContainsKey(recordingId))
                            {
                                recordingIdToAssociatedCameraInfo[recordingId].Add(recordingCameraInfo);
                            }
                            else
                            {
                                recordingIdToAssociatedCameraInfo.Add(recordingId, new List<RecordingCameraInfo> { recordingCameraInfo });
                            }
                        }

                        foreach (var recordingInfo in result)
                        {
                            // Recordings without camera rows keep the Cameras value given by their
                            // constructor.
                            if (recordingIdToAssociatedCameraInfo.ContainsKey(recordingInfo.RecordingId))
                            {
                                recordingInfo.Cameras = recordingIdToAssociatedCameraInfo[recordingInfo.RecordingId].ToArray();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.ErrorFormat("Get recording information failed: {0} ", ex);
                    throw;
                }
                finally
                {
                    // Disposes whichever reader is current, including when an exception is
                    // rethrown.
                    if (reader != null)
                    {
                        reader.Dispose();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Runs the pruning statement with MaxRecCount as threshold, in its own transaction on the
        /// shared connection. Its only caller is CreateRecordingInfo after a successful commit.
        /// </summary>
        private void MaxReachedDeleteOldestEntries(string maxReachedDeleteOldestEntriesStmt)
        {
            lock (lockObject)
            {
                using (var cmd = new SqlCeCommand(maxReachedDeleteOldestEntriesStmt, DatabaseConnection))
                {
                    try
                    {
                        // BigInt matches the BIGINT identity column the span is computed from.
                        cmd.Parameters.Add("@MaxEntryCount", SqlDbType.BigInt);
                        cmd.Prepare();

                        cmd.Transaction = DatabaseConnection.BeginTransaction();
                        cmd.Parameters["@MaxEntryCount"].Value = MaxRecCount;
                        cmd.ExecuteNonQuery();
                        cmd.Transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorFormat("MaxReachedDeleteOldestEntries: get failed rollback {0} ", ex);
                        try { cmd.Transaction.Rollback(); }
                        catch { }
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Queries the information schema for a base table of this name; ExecuteScalar returns null
        /// when no row matches, which gives false.
        /// </summary>
        private bool TableExists(string tableName)
        {
            lock (lockObject)
            {
                using (var cmd = new SqlCeCommand(SelectStmts[5], DatabaseConnection))
                {
                    try
                    {
                        cmd.Parameters.Add("@tableName", SqlDbType.NVarChar);
                        cmd.Prepare();
                        cmd.Parameters["@tableName"].Value = tableName;
                        return (cmd.ExecuteScalar() != null);
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorFormat("Get table exists info failed: {0} ", ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a name/value row without checking for an existing name, so two calls with the
        /// same name store two rows.
        /// </summary>
        private void CreateMetaAttribute(string name, int value)
        {
            lock (lockObject)
            {
                using (var cmd = new SqlCeCommand(InsertStmts[2], DatabaseConnection))
                {
                    try
                    {
                        cmd.Parameters.Add("@Name", SqlDbType.NVarChar);
                        cmd.Parameters.Add("@Value", SqlDbType.Int);
                        cmd.Prepare();
                        cmd.Parameters["@Name"].Value = name;
                        cmd.Parameters["@Value"].Value = value;
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorFormat("Create meta attribute failed: {0} ", ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored value, or 0 when no row has this name.
        /// </summary>
        private int GetMetaAttribute(string name)
        {
            lock (lockObject)
            {
                using (var cmd = new SqlCeCommand(SelectStmts[6], DatabaseConnection))
                {
                    try
                    {
                        cmd.Parameters.Add("@Name", SqlDbType.NVarChar);
                        cmd.Prepare();
                        cmd.Parameters["@Name"].Value = name;
                        var result = cmd.ExecuteScalar();
                        return result == null ? 0 : (int)result;
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorFormat("Get meta attribute failed: {0} ", ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Guard at the start of every public data method. isSchemaValid is only changed on the
        /// constructor's paths, so a failed or mismatched setup leaves the instance unusable for
        /// its whole lifetime.
        /// </summary>
        private void ValidateSchemaOrThrow()
        {
            if (!isSchemaValid)
            {
                Logger.Error("Database schema version is not valid. Method invocation is not possible!");
                throw new InvalidOperationException("Database schema version is not valid. Method invocation is not possible!");
            }
        }

        private void CreateSchema(bool moveOldSchema)
        {
            using (var databaseConnection = new SqlCeConnection(ConnectionString))
            {
                databaseConnection.Open();
                for (int stmtCount = 0; stmtCount < CreateSchemaStmts.Length; stmtCount++)
                {
                    // Extra statements run before CreateSchemaStmts[stmtCount], so their target
                    // table already exists from the preceding step.
                    if (moveOldSchema)
                    {
                        var stmts = new List<string>();
                        // Migrate historical data
                        if (stmtCount == 1)
                        {
                            // At index 1, RecordingInfo was created at index 0 and its IXRank
                            // index is not yet built.
                            stmts.Add(BulkInsertStmts[0]);
                        }

                        // Drop old table
                        if (stmtCount == 4)
                        {
                            // At index 4, RecordingCameraInfo exists from index 3 and its parent
                            // rows were copied earlier, so the foreign key holds; the old table is
                            // dropped only after both copies.
                            stmts.Add(BulkInsertStmts[1]);
                            stmts.Add(DropStmts[0]);
                        }

                        foreach (var stmt in stmts)
                        {
                            using (var cmd = new SqlCeCommand(stmt, databaseConnection))
                            {
                                Logger.InfoFormat("Support old schema: ExecuteStatement {0}", stmt);
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }

                    using (var cmd = new SqlCeCommand(CreateSchemaStmts[stmtCount], databaseConnection))
                    {
                        Logger.InfoFormat("Create schema: ExecuteStatement {0}", CreateSchemaStmts[stmtCount]);
                        cmd.ExecuteNonQuery();
                    }
                }

            }

            // MetaAttributes is the last table created, so the version row can only be written
            // after the loop.
            CreateMetaAttribute(SchemaVersionName, SchemaVersionValue);
            isSchemaValid = true;
        }

        /// <summary>
        /// Quotes and de-duplicates the ids, then calls dbReader once per batch of up to
        /// MaxBatchSize with the remaining allowance, and concatenates the results up to
        /// MaxObtainedEntriesCount. Each batch is sorted only by its own query, so the combined
        /// list is ordered within batches rather than across them.
        /// </summary>
        private IEnumerable<T> GetDataFromDb<T>(IEnumerable<Guid> ids, SearchCriteria searchCriteria, Func<SearchCriteria, IEnumerable<T>> dbReader)
        {
            lock (lockObject)
            {
                var result = new List<T>();
                List<string> listIds = new List<string>();

                if (null != ids)
                {
                    List<string> listIdsRef = new List<string>();
                    foreach (var id in ids)
                    {
                        listIdsRef.Add($"'{id}'");
                    }

                    // Distinct keeps the first occurrence, so a GUID listed twice is queried once.
                    listIds = new List<string>(listIdsRef.Distinct());
                }

                // The condition allows one pass even with no ids, so an empty list still runs a
                // single unfiltered query. Examples: 0 ids give one call with empty Ids; 450 ids
                // give batches of 200, 200 and 50; 400 ids give 200 and 200, then a third pass
                // computes size 0 and stops.
                for (int i = 0, listIdsCount = listIds.Count; listIdsCount >= (i * MaxBatchSize); i++)
                {
                    if (result.Count == MaxObtainedEntriesCount)
                    {
                        break;
                    }

                    // A full batch while more than one whole batch remains; otherwise the
                    // remainder.
                    var batchSize = (listIdsCount > ((i + 1) * MaxBatchSize)) ? MaxBatchSize : (listIdsCount - i * MaxBatchSize);
                    // A zero-size batch is accepted only on the first pass, where it means no id
                    // filter.
                    if (batchSize == 0 && i > 0)
                    {
                        break;
                    }
                    searchCriteria.Ids = string.Join(IdsSeparator, listIds.GetRange(i * MaxBatchSize, batchSize).ToArray());
                    searchCriteria.AllowedEntriesCount = MaxObtainedEntriesCount - result.Count;

                    var batch = dbReader(searchCriteria);
                    result.AddRange(batch);
                }

                return result;
            }
        }

        /// <summary>
        /// Disposes the shared connection; no finalizer is declared in this class.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the shared connection is owned here; connections opened by CreateSchema are
        /// disposed where they are created.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (databaseConnection != null)
                {
                    databaseConnection.Dispose();
                }
            }
        }
    }
}
