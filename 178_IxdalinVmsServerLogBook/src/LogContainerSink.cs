/*
 * Writes batches of log containers to the logbook database while keeping the database's fill level
 * in check. Each AcceptItem call first lets LogBookAutoDeletion delete expired entries, then
 * rereads the configuration, passes it to both data accesses and inserts the batch in chunks. The
 * fields itemsFittingInDb and itemsWrittenSinceLastCheck carry over between calls. Once the
 * written count would pass the estimate, free space is checked, old entries are deleted while the
 * database reports full, and a new estimate is derived from the remaining megabytes. Failures are
 * logged, reported through the system logger and rethrown.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Collections.Functionals;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server.LogBook.Commons;
using Ixdalin.Vms.Server.LogBook.Commons.Configuration;
using Ixdalin.Vms.Server.LogBook.DataLayer.DAOs;

namespace Ixdalin.Vms.Server.LogBook
{
    internal class LogContainerSink : IItemSink<List<LogContainer>>
    {
        #region ctor
        private const int defaultMaxCheckDbItemCount = 10000;
        private const int defaultDeleteItemCount = 10000;
        private readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(LogContainerSink));
        private readonly IWriteDataAccess writedataAccess;
        private readonly IDeleteDataAccess deleteDataAccess;
        private readonly ISystemLogger systemLogger;
        /// <summary>
        /// Upper bound on the number of items written between two fill-level checks, however much
        /// space is free.
        /// </summary>
        private readonly int maxCheckDbItemCount;
        /// <summary>
        /// Batch size passed to DeleteOldEntries in each delete round.
        /// </summary>
        private readonly int deleteItemCount;
        /// <summary>
        /// Set on the first arithmetic-overflow SqlException and never cleared, so that error
        /// reaches the system logger only once per sink instance.
        /// </summary>
        private bool fatalArithmeticOverflowReported;
        private bool performInitialCheck = true;
        /// <summary>
        /// Number of items that may be written before the next fill-level check; every check
        /// replaces it.
        /// </summary>
        private int itemsFittingInDb;
        private readonly IConfigurationProvider configurationProvider;
        /// <summary>
        /// Counts items passed to WriteItems; every check resets it to zero.
        /// </summary>
        private int itemsWrittenSinceLastCheck;
        private DbConfiguration currentConfig;
        private readonly LogBookAutoDeletion logbookAutoDeletion;

        public LogContainerSink(ISystemLogger systemLogger, IWriteDataAccess writeDataAccess, IDeleteDataAccess deleteDataAccess, LogBookAutoDeletion logBookAutoDeletion, IConfigurationProvider configurationProvider) :
            this(systemLogger, writeDataAccess, deleteDataAccess, logBookAutoDeletion, configurationProvider, defaultMaxCheckDbItemCount, defaultDeleteItemCount)
        {
        }

        public LogContainerSink(ISystemLogger systemLogger, IWriteDataAccess writeDataAccess, IDeleteDataAccess deleteDataAccess, LogBookAutoDeletion logBookAutoDeletion, IConfigurationProvider configurationProvider, int maxCheckDbItemCount, int deleteItemCount)
        {
            writedataAccess = writeDataAccess;
            this.deleteDataAccess = deleteDataAccess;
            this.systemLogger = systemLogger;
            this.configurationProvider = configurationProvider;

            // be pessimistic, check db at first spooling
            itemsFittingInDb = maxCheckDbItemCount;
            this.maxCheckDbItemCount = maxCheckDbItemCount;
            this.deleteItemCount = deleteItemCount;

            this.logbookAutoDeletion = logBookAutoDeletion;
        }
        #endregion

        #region IItemSink<List<LogContainer>> Members

        bool IItemSink<List<LogContainer>>.CanAcceptItem(List<LogContainer> items)
        {
            // A null or empty batch is still accepted while a deletion is due, so deletion runs
            // even when there is no log traffic.
            return (items != null && items.Count() > 0) || logbookAutoDeletion.IsRequiredToRun; // No items to be written but check for expired entries.
        }

        void IItemSink<List<LogContainer>>.AcceptItem(List<LogContainer> items)
        {
            // Deletion runs before the configuration and LogbookDbInstalled checks, so it also
            // happens on maintenance-only calls.
            try
            {
                // Check for logbook entries expiry.
                logbookAutoDeletion.DeleteExpiredEntries();

                // If it's only the logbook maintenance (No log container items) then return.
                if (items == null)
                {
                    return;
                }

                currentConfig = configurationProvider.Configuration;

                // Check if standalone tool is used.
                if (!currentConfig.LogbookDbInstalled)
                {
                    // The batch is emptied without being written, so the items are dropped when no
                    // logbook database is installed.
                    items.Clear();
                    return;
                }

                writedataAccess.CurrentConfig = currentConfig;
                deleteDataAccess.CurrentConfig = currentConfig;

                // The first batch after construction always triggers a fill-level check before any
                // write.
                if (performInitialCheck)
                {
                    CheckAndHandleOverflow(out itemsFittingInDb);
                    performInitialCheck = false;
                }

                // push buffered events into DB
                int itemsToSpool = items.Count();
                int subItemCount;
                // Example: estimate 10000, 9000 already written, batch of 5000. Since 14000 >
                // 10000, 1000 items are written, then the check runs. If it yields 2560, another
                // 2560 are written and 1440 stay in items, unwritten.
                if (itemsToSpool + itemsWrittenSinceLastCheck > itemsFittingInDb)
                {
                    subItemCount = itemsFittingInDb - itemsWrittenSinceLastCheck;
                    WriteItems(items, subItemCount);
                    itemsToSpool -= subItemCount;
                    CheckAndHandleOverflow(out itemsFittingInDb);
                }
                subItemCount = Math.Min(itemsToSpool, itemsFittingInDb);
                WriteItems(items, subItemCount);
            }
            catch (System.Data.SqlClient.SqlException sqlException)
            {
                // Class 16 + err-No 8115 means "'DATATYPE' value overflow" of Sql-Exception
                if (sqlException.Class == 16 && sqlException.Number == 8115)
                {
                    // Only the first overflow is logged and reported; later ones are rethrown
                    // without a message.
                    if (!fatalArithmeticOverflowReported)
                    {
                        //sql exception will cause the consumer thread to shutdown for about 1 minute
                        //therefor this is really a fatal exception and should on the first incident be reported
                        logger.Error("Arithmetic overflow exception: ", sqlException);
                        systemLogger.SendSystemError(string.Format("{0}{1}", Resources.IDS_ARITHMETIC_OVERFLOW_ERROR, sqlException.Message));
                        fatalArithmeticOverflowReported = true;
                    }
                }
                else
                {
                    logger.Error("Unable to log items: ", sqlException);
                    systemLogger.SendSystemError(string.Format("{0}{1}", Resources.IDS_UNABLE_TO_LOG_ITEMS, sqlException.Message));
                }
                // Rethrown after reporting so the caller sees the failure.
                throw;
            }
            catch (Exception e)
            {
                logger.Error("Unable to log items: ", e);
                systemLogger.SendSystemError(string.Format("{0}{1}", Resources.IDS_UNABLE_TO_LOG_ITEMS, e.Message));
                throw;
            }
        }

        #endregion

        #region private methods

        private void WriteItems(List<LogContainer> items, int itemsToWrite)
        {
            if (itemsToWrite <= 0)
            {
                return;
            }
            try
            {
                // The finally block counts and removes the range even when the insert throws, so a
                // failed chunk is still dropped from the list and still advances the counter.
                writedataAccess.InsertContainer(items.GetRange(0, itemsToWrite));
            }
            finally
            {
                itemsWrittenSinceLastCheck += itemsToWrite;
                items.RemoveRange(0, itemsToWrite);
            }
        }

        /// <summary>
        /// The finally block sets the estimate and resets the counter even when the check throws.
        /// In that case freeSpaceMb ends at 0, so the estimate becomes 0 and the next batch
        /// triggers another check before anything is written.
        /// </summary>
        private void CheckAndHandleOverflow(out int checkItemCount)
        {
            double freeSpaceMb = 0;

            try
            {
                CheckAndHandleOverflow(deleteItemCount, out freeSpaceMb);
            }
            finally
            {
                //the free space could grow since we are deleting old items
                //so prevent to check the db for every items written in the 
                //next chunk, the key here is how many items in worst case fitting
                //into the space left and then try to check after writing this amout of items
                //so don't miss the deletion opportunity
                checkItemCount = Math.Min(maxCheckDbItemCount, MaxFittingItems(freeSpaceMb));

                if (logger.IsInfoEnabled)
                {
                    logger.InfoFormat("CheckDbItemCount adjusted to {0}", checkItemCount);
                }

                itemsWrittenSinceLastCheck = 0;
            }
        }

        private void CheckAndHandleOverflow(int deleteCount, out double freeSpaceMb)
        {
            try
            {
                bool nearlyFull;
                bool full;

                // While IsFull returns true, batches of deleteCount entries are deleted until a
                // delete returns 0 or IsFull returns false.
                if (deleteDataAccess.IsFull(out nearlyFull, out full, out freeSpaceMb))
                {
                    logger.Info("LogContainerSink DataBase is full");
                    // database is full...
                    int count = 0;
                    do
                    {
                        count = deleteDataAccess.DeleteOldEntries(deleteCount);
                        logger.Info("LogContainerSink delete old entries");
                        // ...until enough data was deleted
                    } while (count > 0 && deleteDataAccess.IsFull(out nearlyFull, out full, out freeSpaceMb));

                    // One more batch is deleted after the loop ends, and free space is read again
                    // so the caller's estimate reflects that deletion.
                    deleteDataAccess.DeleteOldEntries(deleteCount);
                    deleteDataAccess.IsFull(out nearlyFull, out full, out freeSpaceMb);
                    logger.InfoFormat("LogContainerSink deletion finished: {0} MB free", freeSpaceMb);
                }
                else
                {
                    // When IsFull returns false, its full and nearlyFull outputs still decide
                    // whether an error or a warning is sent; nothing is deleted in this branch.
                    if (full)
                    {
                        logger.ErrorFormat("LogContainerSink database is full: {0} MB free", freeSpaceMb);
                        systemLogger.SendSystemError(Resources.IDS_LOGBOOK_FULL);
                    }
                    else if (nearlyFull)
                    {
                        logger.InfoFormat("LogContainerSink database is nearly full: {0} MB free", freeSpaceMb);
                        systemLogger.SendSystemWarning(Resources.IDS_LOGBOOK_NEARLYFULL);
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error("Error while handling overflow", e);
                systemLogger.SendSystemError(Resources.IDS_ERROR_WHILE_HANDLING_OVERFLOW);
                // Zero free space makes the caller's item estimate zero.
                freeSpaceMb = 0;
                throw;
            }
        }

        /// <summary>
        /// Assumes 40 kB per item, and the cast truncates. Example: 100 MB is 104857600 bytes,
        /// divided by 40960 gives 2560 items. 500 MB gives 12800, which the caller caps at
        /// maxCheckDbItemCount.
        /// </summary>
        private static int MaxFittingItems(double fillLevelMb)
        {
            //each item is assumed to take 40 kB in the database
            return (int)(fillLevelMb * 1024 * 1024 / 40960);
        }
        #endregion
    }
}
