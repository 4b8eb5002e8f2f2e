using System;

namespace Ixdalin.Vms.Server.LogBook.Commons.Configuration
{
    /// <summary>
    /// Gives the logbook database settings and reloads them from the system configuration.
    /// </summary>
    public interface IConfigurationProvider
    {
        DbConfiguration Configuration { get; }

        void LoadConfiguration(ISystemLogger systemLogger, bool ckeckDatabaseAndLogError);

        bool CanStartLogbook();
    }

    /// <summary>
    /// The logbook database settings: from the application settings (timeouts, size limit, auto
    /// deletion schedule) and from the system configuration (connection string, retention).
    /// </summary>
    public class DbConfiguration
    {
        public string ConnectionString { get; set; }

        /// <summary>True once the database exists and has the expected schema.</summary>
        public bool LogbookDbInstalled { get; set; }

        /// <summary>Seconds.</summary>
        public int ConnectionTimeout { get; set; }

        /// <summary>Seconds.</summary>
        public int CommandTimeoutWriter { get; set; }

        /// <summary>Seconds.</summary>
        public int CommandTimeoutReader { get; set; }

        public int LogbookDatabaseLimitationMb { get; set; }

        public int LogbookAutoDeletionTimeIntervalInMinutes { get; set; }

        public TimeSpan LogbookAutoDeletionReferenceTimeUtc { get; set; }

        public bool LogbookAutoDeletionIsTriggeredAtStartUp { get; set; }

        public bool AutoDeleteEntriesOlderThanRetentionTime { get; set; }

        public int RetentionTimeInDays { get; set; }

        public override string ToString()
        {
            return string.Format("LogbookDbInstalled={0} ConnectionTimeout={1} CommandTimeoutWriter={2} CommandTimeoutReader={3} " +
                                 "LogbookDatabaseLimitationMb={4} AutoDeleteEntriesOlderThanRetentionTime={5} RetentionTimeInDays={6}",
                LogbookDbInstalled, ConnectionTimeout, CommandTimeoutWriter, CommandTimeoutReader,
                LogbookDatabaseLimitationMb, AutoDeleteEntriesOlderThanRetentionTime, RetentionTimeInDays);
        }
    }
}
