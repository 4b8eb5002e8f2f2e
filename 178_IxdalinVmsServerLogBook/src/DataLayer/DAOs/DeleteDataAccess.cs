namespace Ixdalin.Vms.Server.LogBook.DataLayer.DAOs
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.Globalization;
    using Ixdalin.Vms.Server.LogBook.DataSets;
    using Ixdalin.Utilities;

    /// <summary>
    /// Deletes log book entries together with their dependent rows and checks the database's free
    /// space against the full, warning and error levels read from configuration once, at
    /// construction.
    /// </summary>
    internal class DeleteDataAccess : DataAccessBase, IDeleteDataAccess
    {
        /// <summary>
        /// Holds the adapter instance for the sysfiles table.
        /// </summary>
        protected SqlDataAdapter AdapterSysfiles;

        /// <summary>
        /// Holds the data set.
        /// </summary>
        private readonly DataSetDelete dataSetDelete;

        /// <summary>
        /// Default @fullLevel.
        /// </summary>
        private double fullLevel;

        /// <summary>
        /// Default @warningLevel.
        /// </summary>
        private double warningLevel;

        /// <summary>
        /// Default @errorLevel.
        /// </summary>
        private double errorLevel;

        /// <summary>
        /// The SQL command used to retrieve sysfiles.
        /// </summary>
        private readonly SqlCommand selectSysFilesCommand;

        /// <summary>
        /// A stopwatch to measure performance.
        /// </summary>
        private readonly Stopwatch watch = new Stopwatch();

        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteDataAccess" /> class.
        /// </summary>
        public DeleteDataAccess()
        {
            AdapterSysfiles = new SqlDataAdapter();
            dataSetDelete = new DataSetDelete();
            selectSysFilesCommand = new SqlCommand();

            // The adapter must be set up before anything fills it, and the levels must be read
            // before the first free space check.
            this.InitializeComponent();
            this.RetrieveSizeLimits();
        }

        /// <inheritdoc/>
        public bool IsFull(out bool isNearlyfull, out bool isErrorFull, out double freeSpaceMb)
        {
            // The out parameter is assigned first so it has a value even when the check throws.
            // The exception is logged and then rethrown unchanged.
            freeSpaceMb = 0.0;
            try
            {
                return this.IsFullImpl(out isNearlyfull, out isErrorFull, out freeSpaceMb);
            }
            catch (Exception e)
            {
                logger.Error("Exception while running IsFull(logbook).", e);
                throw;
            }
        }

        /// <inheritdoc/>
        public int DeleteOldEntries(int deleteCount)
        {
            // Declared outside the try block so the catch and finally blocks can roll back and
            // dispose a transaction that may never have been created.
            SqlTransaction trans = null;
            using (var cn = new SqlConnection())
            {
                try
                {
                    cn.ConnectionString = this.CurrentConfig.ConnectionString;
                    cn.Open();
                    trans = cn.BeginTransaction(IsolationLevel.ReadCommitted);
                    // The shared stopwatch makes the timing wrong if calls on this instance
                    // overlap. It is reset in finally so the next call starts from zero.
                    this.watch.Start();
                    var count = this.DeleteOldEntries(deleteCount, trans);
                    
                    // Commit changes
                    trans.Commit();
                    this.watch.Stop();
                    var ms = this.watch.ElapsedMilliseconds;
                    if (this.Logger.IsInfoEnabled)
                        this.Logger.InfoFormat("Delete of {0} rows in {1} ms commmitted.", count, ms);
                    return count;
                }
                catch (Exception ex)
                {
                    // The message states that nothing was deleted because the transaction is
                    // rolled back below.
                    Logger.Error("An exception of type " + ex.GetType() +
                        "was encountered while deleting the data. " +
                        "No record was deleted from the database.", ex);

                    // Null when opening the connection or starting the transaction failed, so
                    // there is nothing to roll back.
                    if(trans != null)
                    {
                        try
                        {
                            trans.Rollback();
                        }
                        catch (Exception ex2)
                        {
                            // This catch block will handle any errors that may have occurred
                            // on the server that would cause the rollback to fail, such as
                            // a closed connection.
                            if(trans.Connection != null)
                            {
                                Logger.Error("An exception of type " + ex2.GetType() +
                                    " was encountered while attempting to roll back the transaction", ex2);
                            }
                        }
                    }

                    // The original exception is rethrown even when the rollback also failed.
                    throw;
                }
                finally
                {
                    this.watch.Reset();
                    if(trans != null)
                        trans.Dispose();
                }
            }
        }

        /// <inheritdoc/>
        public int DeleteOldEntries(int deleteCount, SqlTransaction trans)
        {
            using (var cmd = new SqlCommand())
            {
                cmd.Connection = trans.Connection;
                cmd.CommandTimeout = 300;
                cmd.Transaction = trans;
 
                // The count is formatted into the SQL text rather than passed as a parameter, so
                // it must be an int. TOP selects the oldest ids by eventtimeutc. Child tables are
                // cleared before logbookitems so no child rows are left pointing at deleted items.
                cmd.CommandText = string.Format(@"DECLARE @ids table (id bigint)
                                  INSERT INTO @ids (id)
                                  SELECT TOP {0} id FROM logbookitems ORDER BY eventtimeutc ASC
                                  DELETE FROM devices WHERE logbookitemid IN (SELECT id FROM @ids)
                                  DELETE FROM logbookalarmitems WHERE logbookitemid IN (SELECT id FROM @ids)
                                  DELETE FROM logbookcameratriggered WHERE logbookitemid IN (SELECT id FROM @ids)
                                  DELETE FROM additionaldatavalues WHERE logbookitemid IN (SELECT id FROM @ids)                                  
                                  DELETE FROM logbookitems WHERE id IN (SELECT id FROM @ids)",deleteCount);

                // The value returned is the sum of rows affected across all the DELETE statements,
                // child rows included, not the number of log book items removed.
                var delCount = cmd.ExecuteNonQuery();
                return delCount;
            }
        }


        public static void Checkpoint(SqlConnection conn)
        {
            var checkpoint = new SqlCommand("Checkpoint", conn);
            checkpoint.ExecuteNonQuery();
        }
        
        /// <summary>
        /// Opens a connection and checks the free space of the logbook database.
        /// </summary>
        /// <param name="isNearlyfull">Set if the free space is below the warning level.</param>
        /// <param name="isErrorFull">Set if the free space is below the error level.</param>
        /// <param name="freeSpaceMb">The free space in MB.</param>
        /// <returns><see langword="true" /> if the free space is below the full level.</returns>
        private bool IsFullImpl(out bool isNearlyfull, out bool isErrorFull, out double freeSpaceMb)
        {
            using (var conn = new SqlConnection())
            {
                conn.ConnectionString = this.CurrentConfig.ConnectionString;
                conn.Open();
                // Passing a null transaction tells the check to use the plain connection.
                bool isFull = this.LogbookCheckFreeSpace(null, conn, out freeSpaceMb, out isNearlyfull, out isErrorFull);
                return isFull;

            }
        }

        /// <summary>
        /// Fetches the free space limits from the configuration and clamps them to valid ranges.
        /// The default full level is 10%, the default warning level 5%, the error level is 1%.
        /// </summary>
        private void RetrieveSizeLimits()
        {
            // The full level is clamped to between 10 and 80 percent, and the warning level to
            // between 5 percent and the full level, so warning never exceeds full. The error level
            // is fixed at 1 percent.
            int logbookFreeSpaceLevel = ConfigReader.GetInt("LogbookFreeSpace", 10);
            if (logbookFreeSpaceLevel < 10)
            {
                logbookFreeSpaceLevel = 10;
            }
            else if (logbookFreeSpaceLevel > 80)
            {
                logbookFreeSpaceLevel = 80;
            } // just in case somebody misconfigured
            logger.Info("LogbookFreeSpace configured to " + logbookFreeSpaceLevel + "%");
            logger.Debug("LogbookFreeSpace configured to " + logbookFreeSpaceLevel + "%");

            int logbookFreeWarningLevel = ConfigReader.GetInt("LogbookFreeWarningLevel", 5);
            if (logbookFreeWarningLevel < 5)
            {
                logbookFreeWarningLevel = 5;
            }
            else if (logbookFreeWarningLevel > logbookFreeSpaceLevel)
            {
                logbookFreeWarningLevel = logbookFreeSpaceLevel;
            } // just in case somebody misconfigured
            logger.Info("LogbookFreeWarningLevel configured to " + logbookFreeWarningLevel + "%");
            logger.Debug("LogbookFreeWarningLevel configured to " + logbookFreeWarningLevel + "%");

            int logbookFreeErrorLevel = 1;
            logger.Info("logbookFreeErrorLevel configured to " + logbookFreeErrorLevel + "%");
            logger.Debug("logbookFreeErrorLevel configured to " + logbookFreeErrorLevel + "%");

            // Percentages become fractions so they can be compared with the free/size ratio. For
            // example, 10 becomes 0.10.
            errorLevel = (double)logbookFreeErrorLevel / 100;
            warningLevel = (double)logbookFreeWarningLevel / 100;
            fullLevel =  (double)logbookFreeSpaceLevel / 100;
        }

        /// <summary>
        /// Assigns the connection to an adapter's select and delete command.
        /// </summary>
        /// <param name="adapter">The SqlDataAdapter to modify.</param>
        /// <param name="conn">The SqlConnection to assign.</param>
        private static void AssignConnection(ref SqlDataAdapter adapter, SqlConnection conn)
        {
            if (adapter.SelectCommand != null)
            {
                adapter.SelectCommand.Connection = conn;
            }

            if (adapter.DeleteCommand != null)
            {
                adapter.DeleteCommand.Connection = conn;
            }
        }

        /// <summary>
        /// Calculates the physical size (space allocated on disk) of the logbook database.
        /// </summary>
        /// <param name="conn">The connection.</param>
        /// <returns>Physical size in kilobytes, -1 if the size is unlimited.</returns>
        private long LogbookConfiguredSize(SqlConnection conn)
        {
            // fetch the list (rows) of all files
            this.dataSetDelete.sysfiles.Clear();
            AssignConnection(ref this.AdapterSysfiles, conn);
            this.AdapterSysfiles.SelectCommand.CommandTimeout = this.CurrentConfig.CommandTimeoutWriter;
            this.AdapterSysfiles.Fill(this.dataSetDelete);

            long size = 0;
            var rows = this.dataSetDelete.sysfiles.Rows.Count;

            for (int i = 0; i < rows; i++)
            {
                var sysfilesrow = (DataSetDelete.sysfilesRow)this.dataSetDelete.sysfiles.Rows[i];
                // Status bit 0x40 is left out of the total. Sizes are counted in pages; times 8
                // gives KB.
                if ((sysfilesrow.status & 0x40) == 0) // only add physical files to the total, not virtual ones
                {
                    // A file with no growth counts at its current size, and a capped file counts
                    // at its cap. A single file with growth and no cap (maxsize -1) makes the
                    // whole size unlimited, so -1 is returned at once.
                    if (sysfilesrow.growth <= 0)
                    {
                        // file does not grow - add raw size (size is measured in pages)
                        size += sysfilesrow.size * 8;
                    }
                    else if (sysfilesrow.maxsize >= 0)
                    {
                        // file grows, but is capped - use cap (size is measured in pages)
                        size += sysfilesrow.maxsize * 8;
                    }
                    else
                    {
                        // file is grow-able and unlimited in size
                        return -1;
                    }
                }
            }

            return size;
        }

        /// <summary>
        /// Sums the room, in kilobytes, between the current size and the cap of growing physical files.
        /// </summary>
        /// <returns>The room left to grow in kilobytes.</returns>
        private long LogbookGrowthReserve()
        {
            long reserve = 0;
            foreach (DataSetDelete.sysfilesRow row in this.dataSetDelete.sysfiles.Rows)
            {
                if ((row.status & 0x40) == 0 && row.growth > 0 && row.maxsize > row.size)
                {
                    reserve += ((long)row.maxsize - row.size) * 8;
                }
            }

            return reserve;
        }

        /// <summary>
        /// Checks the free space against the configured limits.
        /// </summary>
        /// <param name="trans">The transaction.</param>
        /// <returns><see langword="true" /> if the ratio of free space to size is below the configured full level.</returns>
        private bool LogbookCheckFreeSpace(SqlTransaction trans, SqlConnection conn, out double freeSpaceMb, out bool isNearlyfull, out bool isErrorFull)
        {
            // calculate physical size of the logbook (in kilobytes)
            long size = trans != null ? this.LogbookConfiguredSize(trans.Connection) : this.LogbookConfiguredSize(conn);

            // With an unlimited size no ratio can be computed, so the database is reported as
            // never full.
            if (size < 0)
            {
                DeleteDataAccess.logger.Warn("Size of logbook database cannot be determined. Logbook size will increase unlimited.");
                isNearlyfull = false;
                isErrorFull = false;
                freeSpaceMb = 0.0;
                return false; // not full
            }

            long millis = 0;
            using (var cmd = new SqlCommand())
            {
                cmd.CommandText = "sp_spaceused";
                cmd.Transaction = trans;
                cmd.CommandTimeout = this.CurrentConfig.CommandTimeoutWriter;
                cmd.Connection = trans != null ? trans.Connection : conn;
                // @updateusage refreshes the usage counters before the sizes are read, which makes
                // the call slower.
                cmd.Parameters.Add("@updateusage", SqlDbType.Text);
                cmd.Parameters["@updateusage"].Value = "true";

                cmd.CommandType = CommandType.StoredProcedure;
                string freeSpace = string.Empty;

                this.watch.Reset();
                this.watch.Start();
                using (var reader = cmd.ExecuteReader())
                {
                    if(reader != null)
                    {
                        reader.Read();
                        try
                        {
                            // Column 2 of the first result set of sp_spaceused is read as a
                            // string, such as "123.45 MB".
                            freeSpace = reader.GetString(2);
                        }
                        catch (Exception exc)
                        {
                            var value = reader.GetValue(2);
                            DeleteDataAccess.logger.Error("invalid cast X" + value + "X", exc);
                            throw;
                        }
                        finally
                        {
                            this.watch.Stop();
                            millis = this.watch.ElapsedMilliseconds;
                            this.watch.Reset();
                        }

                        reader.Close();
                    }
                }

                // freeSpace is now a non localized string because of the supported languages
                char[] arr = { '.', ',' };
                // size is in KB, so dividing by 1024 gives MB. For example, 2097152 KB is 2048 MB.
                double sizeMb = Convert.ToDouble(size / 1024.0);
                
                // Everything from the last '.' or ',' onward is cut off, which drops the fraction
                // and the unit: "123.45 MB" becomes "123". If neither character appears,
                // LastIndexOfAny returns -1 and Substring throws.
                freeSpaceMb = Convert.ToDouble(freeSpace.Substring(0, freeSpace.LastIndexOfAny(arr)));

                // The room that capped files may still grow into counts as free space, because
                // the size is taken at the cap.
                freeSpaceMb += this.LogbookGrowthReserve() / 1024.0;

                if (DeleteDataAccess.logger.IsInfoEnabled)
                {
                    DeleteDataAccess.logger.Info("logbook state: free; size; free/size: " + freeSpaceMb + "MB; " + sizeMb + "MB; " + (freeSpaceMb / sizeMb)
                        + " Millies: " + millis + " ms");
                }

                // All three flags compare the same ratio of free MB to capped size. For example,
                // 100 MB free of 2048 MB gives about 0.049, which is below the 0.05 warning level
                // but not below the 0.01 error level.
                isNearlyfull = ((freeSpaceMb / sizeMb) < this.warningLevel);
                isErrorFull = ((freeSpaceMb / sizeMb) < this.errorLevel);

                if ((freeSpaceMb / sizeMb) < this.fullLevel)
                {
                    return true; // full
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Initializes the data adapters.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataSetDelete.DataSetName = "dataSetDelete";
            this.dataSetDelete.Locale = new CultureInfo("de-DE");
            this.AdapterSysfiles.SelectCommand = this.selectSysFilesCommand;
            this.AdapterSysfiles.TableMappings.AddRange(
                new global::System.Data.Common.DataTableMapping[]
                {
                    new global::System.Data.Common.DataTableMapping(
                      "Table",
                      "sysfiles",
                      new global::System.Data.Common.DataColumnMapping[]
                      {
                                    new global::System.Data.Common.DataColumnMapping("fileid", "fileid"),
                                    new global::System.Data.Common.DataColumnMapping("groupid", "groupid"),
                                    new global::System.Data.Common.DataColumnMapping("size", "size"),
                                    new global::System.Data.Common.DataColumnMapping("maxsize", "maxsize"),
                                    new global::System.Data.Common.DataColumnMapping("growth", "growth"),
                                    new global::System.Data.Common.DataColumnMapping("status", "status"),
                                    new global::System.Data.Common.DataColumnMapping("perf", "perf"),
                                    new global::System.Data.Common.DataColumnMapping("name", "name"),
                                    new global::System.Data.Common.DataColumnMapping("filename", "filename")
                      })
                });
            this.selectSysFilesCommand.CommandText = "SELECT fileid, groupid, size, maxsize, growth, status, perf, name, filename FROM sysfiles";
        }

        public long DeleteExpiredEntries(DateTime creationTimeUtc, int maxDeleteCount)
        {
            SqlTransaction trans = null;

            // Without a log book database nothing is deleted and 0 is returned instead of an
            // error.
            if (!this.CurrentConfig.LogbookDbInstalled)
            {
                // No logbook database installed. But don't throw an "error", because this can't be configured.
                return 0;
            }

            using (var cn = new SqlConnection())
            {
                try
                {
                    cn.ConnectionString = this.CurrentConfig.ConnectionString;
                    cn.Open();
                    trans = cn.BeginTransaction(IsolationLevel.ReadCommitted);
                    this.watch.Start();
                    var count = this.DeleteExpiredEntries(creationTimeUtc, maxDeleteCount, trans);

                    // Commit changes
                    trans.Commit();
                    this.watch.Stop();
                    var ms = this.watch.ElapsedMilliseconds;
                    if (this.Logger.IsInfoEnabled)
                        this.Logger.InfoFormat("Delete of {0} rows in {1} ms commmitted.", count, ms);
                    return count;
                }
                catch (Exception ex)
                {
                    Logger.Error("An exception of type " + ex.GetType() +
                        "was encountered while deleting the data. " +
                        "No record was deleted from the database.", ex);

                    if (trans != null)
                    {
                        try
                        {
                            trans.Rollback();
                        }
                        catch (Exception ex2)
                        {
                            // This catch block will handle any errors that may have occurred
                            // on the server that would cause the rollback to fail, such as
                            // a closed connection.
                            if (trans.Connection != null)
                            {
                                Logger.Error("An exception of type " + ex2.GetType() +
                                    " was encountered while attempting to roll back the transaction", ex2);
                            }
                        }
                    }

                    throw;
                }
                finally
                {
                    this.watch.Reset();
                    trans?.Dispose();
                }
            }
        }
        /// <inheritdoc/>
        public long DeleteExpiredEntries(DateTime creationTimeUtc, int maxDeleteCount, SqlTransaction transaction)
        {
            using (var cmd = new SqlCommand())
            {
                cmd.Connection = transaction.Connection;
                cmd.CommandTimeout = 300;
                cmd.Transaction = transaction;

                // TOP with a parameter caps the batch size. Only items older than the given time
                // are selected. @rowcount keeps the number selected before the DELETE statements
                // overwrite @@rowcount, so the value returned counts log book items, not all rows
                // deleted.
                cmd.CommandText =
                  "DECLARE @ids table (id int)\r\n" +
                  "DECLARE @rowcount AS bigint\r\n" +
                  "INSERT INTO @ids (id)\r\n" +
                  "SELECT TOP (@MaxDeleteCount) id FROM logbookitems WHERE EventTimeUtc < @EventTimeUtc\r\n" +
                  "SET @rowcount = @@rowcount\r\n" +
                  "DELETE FROM devices WHERE logbookitemid IN (SELECT id FROM @ids)\r\n" +
                  "DELETE FROM logbookalarmitems WHERE logbookitemid IN (SELECT id FROM @ids)\r\n" +
                  "DELETE FROM logbookcameratriggered WHERE logbookitemid IN (SELECT id FROM @ids)\r\n" +
                  "DELETE FROM additionaldatavalues WHERE logbookitemid IN (SELECT id FROM @ids)\r\n" +
                  "DELETE FROM logbookitems WHERE id IN (SELECT id FROM @ids)\r\n" +
                  "SELECT @rowcount";

                cmd.Parameters.Add("@MaxDeleteCount", SqlDbType.BigInt);
                cmd.Parameters["@MaxDeleteCount"].Value = maxDeleteCount;
                cmd.Parameters.Add("@EventTimeUtc", SqlDbType.DateTime);
                cmd.Parameters["@EventTimeUtc"].Value = creationTimeUtc;

                // The final SELECT returns a bigint, so the unboxing cast to long matches it.
                var delCount = (long)cmd.ExecuteScalar();
                return delCount;
            }
        }
    }
}
