/*
 * Decides when expired logbook entries are deleted and runs that deletion through
 * IDeleteDataAccess. Initialize reads the interval, reference time and start-up flag from the data
 * access's current configuration and computes the first scheduled UTC time. DeleteExpiredEntries
 * does nothing until Initialize has run, because it checks isInitialized. LogContainerSink polls
 * IsRequiredToRun and calls DeleteExpiredEntries. Each such call deletes at most MaxDeleteCount
 * entries older than the retention cutoff, sets isAdditionalDeleteRequired when that cap is hit so
 * the next call deletes again, and then moves the schedule on by one interval.
 */
using System;

namespace Ixdalin.Vms.Server.LogBook
{
    internal class LogBookAutoDeletion
    {
        #region Fields

        private bool isInitialized;
        /// <summary>
        /// Set only here and never reset by Initialize, so the start-up delete can fire at most
        /// once per instance, even if Initialize is called again.
        /// </summary>
        private bool isFirstRun = true;
        private int logbookAutoDeletionTimeIntervalInMinutes = 1440;  // Default A day.
        private TimeSpan logbookAutoDeletionReferenceTimeUtc = TimeSpan.Zero;
        protected static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(LogBookAutoDeletion));
        private bool logbookAutoDeletionIsTriggeredAtStartUp;
        private const int MaxDeleteCount = 20000;
        private DateTime nextScheduledTimeUtc = DateTime.MinValue;
        private const String DateTimeFormat = "d.MM.yyyy HH:mm";
        /// <summary>
        /// True after a call deleted MaxDeleteCount or more entries; it makes the next call delete
        /// again without waiting for the schedule.
        /// </summary>
        private bool isAdditionalDeleteRequired;
        private readonly IDeleteDataAccess deleteDataAccess;
        private readonly ICurrentDateTimeProvider currentDateTimeProvider;
        #endregion

        #region Constructors

        public LogBookAutoDeletion(IDeleteDataAccess deleteDataAccess, ICurrentDateTimeProvider currentDateTimeProvider)
        {
            this.deleteDataAccess = deleteDataAccess;
            this.currentDateTimeProvider = currentDateTimeProvider;
        }

        #endregion

        internal void Initialize()
        {
            Logger.Debug("LogbookAutoDeletion Initialize() started.");

            isInitialized = false;
            isAdditionalDeleteRequired = false;
            nextScheduledTimeUtc = DateTime.MinValue;


            // Read configurations manually here as the configuration is not read at this point.
            logbookAutoDeletionTimeIntervalInMinutes = this.deleteDataAccess.CurrentConfig.LogbookAutoDeletionTimeIntervalInMinutes;
            logbookAutoDeletionReferenceTimeUtc = this.deleteDataAccess.CurrentConfig.LogbookAutoDeletionReferenceTimeUtc;
            logbookAutoDeletionIsTriggeredAtStartUp = this.deleteDataAccess.CurrentConfig.LogbookAutoDeletionIsTriggeredAtStartUp;

            if (this.deleteDataAccess.CurrentConfig.AutoDeleteEntriesOlderThanRetentionTime)
            {
                var currentDateTimeUTC = currentDateTimeProvider.CurrentDateTimeUtc;
                // Takes today's date plus the reference time of day, and moves it to tomorrow if
                // that time has already passed today.
                nextScheduledTimeUtc = currentDateTimeUTC.Date.AddMinutes(logbookAutoDeletionReferenceTimeUtc.TotalMinutes);
                if (currentDateTimeUTC.TimeOfDay > logbookAutoDeletionReferenceTimeUtc)
                {
                    nextScheduledTimeUtc = nextScheduledTimeUtc.AddDays(1);
                }

                TimeSpan gapTime = nextScheduledTimeUtc - currentDateTimeUTC;
                TimeSpan intervalTime = new TimeSpan(0, 0, logbookAutoDeletionTimeIntervalInMinutes, 0);
                long ticksInGapTime = gapTime.Ticks;
                long ticksInIntervalTime = intervalTime.Ticks;
                // If the wait until the reference time is longer than one interval, the first run
                // moves to the earliest point on the interval grid anchored at the reference time.
                // Example: now 10:00, reference 02:00, interval 360 min. Next is tomorrow 02:00,
                // the gap is 960 min, 960 % 360 = 240, so the first run is at 14:00. With the
                // default 1440 min the gap never exceeds the interval, so tomorrow 02:00 stays.
                if (ticksInGapTime > ticksInIntervalTime)
                {
                    nextScheduledTimeUtc = currentDateTimeUTC.AddTicks(ticksInGapTime % ticksInIntervalTime);
                }

                Logger.Info("LogbookAutoDeletion Initialize() finished. NextSheduledTimeUtc: " + nextScheduledTimeUtc.ToString(DateTimeFormat));
            }
            else
            {
                Logger.Info("LogbookAutoDeletion Initialize() finished. Autodeletion is disabled.");
            }

            isInitialized = true;
        }

        public void DeleteExpiredEntries()
        {
            Logger.Debug("LogbookAutoDeletion DeleteExpiredEntries() started.");

            if (isInitialized && deleteDataAccess.CurrentConfig.AutoDeleteEntriesOlderThanRetentionTime)
            {
                if (deleteDataAccess.CurrentConfig.LogbookDbInstalled)
                {
                    // Runs on the first call if the start-up trigger is set, after a call that hit
                    // the delete cap, or once the scheduled time has passed. Otherwise nothing is
                    // deleted and the schedule is left unchanged.
                    if ((isFirstRun && this.logbookAutoDeletionIsTriggeredAtStartUp) || (isAdditionalDeleteRequired || IsNextDeleteEventElapsed()))
                    {
                        if (isFirstRun)
                        {
                            isFirstRun = false;
                            if (this.logbookAutoDeletionIsTriggeredAtStartUp)
                            {
                                Logger.Info("LogbookAutoDeletion DeleteExpiredEntries() perform initial delete at startup.");
                            }
                        }

                        if (isAdditionalDeleteRequired)
                        {
                            Logger.Info("LogbookAutoDeletion DeleteExpiredEntries() perform additional delete.");
                        }

                        // This check only chooses the log message; SheduleNextEvent repeats the
                        // same test before it advances the schedule.
                        if (IsNextDeleteEventElapsed())
                        {
                            Logger.Info("LogbookAutoDeletion DeleteExpiredEntries() perform scheduled delete.");
                        }

                        // The returned count decides whether another pass is needed on the next
                        // call.
                        long result = deleteDataAccess.DeleteExpiredEntries(GetCreationTimeUtc(), MaxDeleteCount);

                        //We reach max number of items to delete per execution in order to avoid DB full.
                        if (result >= MaxDeleteCount)
                        {
                            isAdditionalDeleteRequired = true;
                            Logger.Info("LogbookAutoDeletion DeleteExpiredEntries() additional delete required.");
                        }
                        else
                        {
                            isAdditionalDeleteRequired = false;
                            Logger.Info("LogbookAutoDeletion DeleteExpiredEntries() Expired items are deleted. Deleted items count: " + result.ToString());
                        }

                        SheduleNextEvent();
                    }
                }
            }

            Logger.Debug("LogbookAutoDeletion DeleteExpiredEntries() finished.");
        }

        /// <summary>
        /// Uses the same trigger test as DeleteExpiredEntries but skips the isInitialized and
        /// LogbookDbInstalled checks, so a true result does not guarantee that anything gets
        /// deleted.
        /// </summary>
        public bool IsRequiredToRun
        {
            get
            {
                var isRequired = deleteDataAccess.CurrentConfig.AutoDeleteEntriesOlderThanRetentionTime && (isAdditionalDeleteRequired || IsNextDeleteEventElapsed() || (isFirstRun && this.logbookAutoDeletionIsTriggeredAtStartUp));
                Logger.Debug("LogbookAutoDeletion IsRequiredToRun. Checking if we need to run delete. " + (isRequired ? "Yes." : "No.") + " Next scheduled event at: " + nextScheduledTimeUtc.ToString(DateTimeFormat) + " UTC, " + nextScheduledTimeUtc.ToLocalTime().ToString(DateTimeFormat));
                return isRequired;
            }
        }

        #region Private methods
        private DateTime GetCreationTimeUtc()
        {
            // Example: with RetentionTimeInDays 30, the cutoff is exactly 30 days before the
            // provider's current UTC time, including the time of day.
            var creationTimeUtc = currentDateTimeProvider.CurrentDateTimeUtc.AddDays(-deleteDataAccess.CurrentConfig.RetentionTimeInDays);
            Logger.Info("LogbookAutoDeletion CreationTimeUtc(). CreationTimeUtc: " + creationTimeUtc.ToString(DateTimeFormat));
            return creationTimeUtc;
        }

        private bool IsNextDeleteEventElapsed()
        {
            // The comparison is strictly later, so at exactly the scheduled instant this is still
            // false.
            return currentDateTimeProvider.CurrentDateTimeUtc > nextScheduledTimeUtc;
        }

        private void SheduleNextEvent()
        {
            // Advances by a single interval, and only when the scheduled time has passed, so a run
            // caused only by isAdditionalDeleteRequired keeps the schedule. Example: scheduled
            // 02:00, interval 1440, run at 02:05 gives a next run at 02:00 the following day. If
            // several intervals were missed, the new time can still lie in the past, and the next
            // call runs again.
            if (currentDateTimeProvider.CurrentDateTimeUtc > nextScheduledTimeUtc)
            {
                nextScheduledTimeUtc = nextScheduledTimeUtc.AddMinutes(logbookAutoDeletionTimeIntervalInMinutes);
                Logger.Info("LogbookAutoDeletion SheduleNextEvent() finished. Next event scheduled at: " + nextScheduledTimeUtc.ToString(DateTimeFormat) + " UTC, " + nextScheduledTimeUtc.ToLocalTime().ToString(DateTimeFormat) + " Local");
            }
        }
        #endregion
    }
}
