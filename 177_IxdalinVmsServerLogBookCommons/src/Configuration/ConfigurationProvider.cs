/*
 * Holds the logbook database settings and refreshes them on demand. The constructor reads
 * timeouts, the size limit and the auto-deletion schedule from ConfigReader once and clamps the
 * deletion interval. LoadConfiguration later takes the connection string and retention settings
 * from the LogbookSettingsDataObject in ObjectRepositoryAccess.Current, raises the connect
 * timeout, optionally verifies the database through CheckLogbook, and publishes a new
 * DbConfiguration only when it differs from the current one. Readers get the current object
 * through the Configuration property, whose reference swap is serialized by lockObject. The
 * connection strings that CheckLogbook logs pass through HidePassword first.
 */
using System;
using System.Data.SqlClient;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.SystemSettings;
using ObjectRepository.Vms;
using Ixdalin.Utilities;
using Ixdalin.Vms.Server.LogBook.Commons;
using Ixdalin.Vms.Server.LogBook.Commons.Properties;

namespace Ixdalin.Vms.Server.LogBook.Commons.Configuration
{
    /// <summary>
    ///   Provider for configuration of logbook database
    ///   Configuration is loaded when a unsolicitedNotification is received.
    /// </summary>
    public class ConfigurationProvider :
        IConfigurationProvider
    {
        /// <summary>
        /// Each setting pairs a ConfigReader key with the default passed alongside it.
        /// ConnectionTimeout is later compared with SqlConnectionStringBuilder.ConnectTimeout, so
        /// it is read as seconds.
        /// </summary>
        private const int ConnectionTimeoutDefault = 300;
        private const string ConnectionTimeoutConfigString = "LogbookConnectionTimeoutSeconds";
        private const int CommandTimeoutWriterDefault = 300;
        private const string CommandTimeoutWriterConfigString = "LogbookCommandTimeoutWriterSeconds";
        private const int CommandTimeoutReaderDefault = 300;
        private const string CommandTimeoutReaderConfigString = "LogbookCommandTimeoutReaderSeconds";
        private const int LogbookDatabaseLimitationMbDefault = 1024;
        private const string LogbookDatabaseLimitationMbConfigString = "LogbookDatabaseLimitationMB";
        /// <summary>
        /// 1440 is both the default and the upper bound the constructor enforces on the
        /// auto-deletion interval.
        /// </summary>
        private const int LogbookAutoDeletionTimeIntervalInMinutesDefault = 1440;
        private const string LogbookAutoDeletionTimeIntervalInMinutesString = "LogbookAutoDeletionTimeIntervalInMinutes";
        /// <summary>
        /// TimeSpan.Parse reads this default as zero hours, minutes and seconds.
        /// </summary>
        private const string LogbookAutoDeletionReferenceTimeUtcDefault = "00:00:00";
        private const string LogbookAutoDeletionReferenceTimeUtcString = "LogbookAutoDeletionReferenceTimeUtc";
        private const bool LogbookAutoDeletionIsTriggeredAtStartUpDefault = true;
        private const string LogbookAutoDeletionIsTriggeredAtStartUpString = "LogbookAutoDeletionIsTriggeredAtStartUp";
        /// <summary>
        /// CheckLogbook requires the database to report exactly this value. Any other value fails
        /// the check, including the 0 returned when the MetaAttributes table is missing.
        /// </summary>
        private const int CurrentSchemaVersion = 8;

        private static readonly ILog Logger = LogManager.GetLogger(typeof(ConfigurationProvider));
        /// <summary>
        /// Replaced as a whole by LoadConfiguration rather than edited in place, so a reader
        /// holding an older reference keeps a complete, consistent set of values.
        /// </summary>
        private DbConfiguration configuration;
        /// <summary>
        /// Guards only the read and write of the configuration reference, not the fields of the
        /// object it points to.
        /// </summary>
        private readonly object lockObject = new object();

        /// <summary>
        ///   Initializes a new instance of the <see cref = "ConfigurationProvider" /> class.
        /// </summary>
        public ConfigurationProvider()
        {
            // ConnectionString starts empty, so the logbook has no database until
            // LoadConfiguration runs. A reference-time value that TimeSpan.Parse cannot read
            // throws a FormatException out of this constructor.
            configuration = new DbConfiguration
                                {
                                    ConnectionTimeout = ConfigReader.GetInt(ConnectionTimeoutConfigString, ConnectionTimeoutDefault),
                                    LogbookDatabaseLimitationMb = ConfigReader.GetInt(LogbookDatabaseLimitationMbConfigString, LogbookDatabaseLimitationMbDefault),
                                    CommandTimeoutWriter = ConfigReader.GetInt(CommandTimeoutWriterConfigString, CommandTimeoutWriterDefault),
                                    CommandTimeoutReader = ConfigReader.GetInt(CommandTimeoutReaderConfigString, CommandTimeoutReaderDefault),
                                    LogbookAutoDeletionTimeIntervalInMinutes = ConfigReader.GetInt(LogbookAutoDeletionTimeIntervalInMinutesString, LogbookAutoDeletionTimeIntervalInMinutesDefault),
                                    LogbookAutoDeletionReferenceTimeUtc = TimeSpan.Parse(
                                  ConfigReader.GetString(LogbookAutoDeletionReferenceTimeUtcString, LogbookAutoDeletionReferenceTimeUtcDefault)),
                                    LogbookAutoDeletionIsTriggeredAtStartUp = ConfigReader.GetBool(LogbookAutoDeletionIsTriggeredAtStartUpString, LogbookAutoDeletionIsTriggeredAtStartUpDefault),
                                    ConnectionString = string.Empty
                                };

            // Clamps the interval to the range 10 to 1440. For example, a configured 5 becomes 10,
            // 3000 becomes 1440, and 60 is kept.
            if (configuration.LogbookAutoDeletionTimeIntervalInMinutes < 10)
            {
                configuration.LogbookAutoDeletionTimeIntervalInMinutes = 10;
            }

            if (configuration.LogbookAutoDeletionTimeIntervalInMinutes > LogbookAutoDeletionTimeIntervalInMinutesDefault)
            {
                configuration.LogbookAutoDeletionTimeIntervalInMinutes = LogbookAutoDeletionTimeIntervalInMinutesDefault;
            }

            Logger.Info("LogbookAutoDeletionTimeIntervalInMinutes configured to " + configuration.LogbookAutoDeletionTimeIntervalInMinutes + " minutes");
            // Only hours and minutes are logged, so a configured "06:30:45" appears as 06:30.
            Logger.Info("LogbookAutoDeletionReferenceTimeUtc configured to " + configuration.LogbookAutoDeletionReferenceTimeUtc.Hours.ToString("00") + ":" + configuration.LogbookAutoDeletionReferenceTimeUtc.Minutes.ToString("00"));
            Logger.Info("LogbookAutoDeletionIsTriggeredAtStartUp configured to " + configuration.LogbookAutoDeletionIsTriggeredAtStartUp);
        }

        #region IConfigurationProvider Members

        /// <summary>
        ///   Gets the configuration
        /// </summary>
        public DbConfiguration Configuration
        {
            get
            {
                // Returns the reference under the lock so a concurrent publish in
                // LoadConfiguration is seen either fully or not at all.
                lock (lockObject)
                {
                    return configuration;
                }
            }
            private set
            {
                lock (lockObject)
                {
                    configuration = value;
                }
            }
        }

        /// <summary>
        ///   Loads the configuration and check database of distribution component exists.
        /// </summary>
        /// <param name = "systemLogger">The system logger.</param>
        public void LoadConfiguration(ISystemLogger systemLogger, bool ckeckDatabaseAndLogError)
        {
            // This is a copy of the current configuration, so the changes below are not seen by
            // other readers until it is published.
            DbConfiguration current = Configuration;
            // Starts from the current values, so the ConfigReader settings from the constructor
            // carry over unchanged. The retention settings also keep their old values when no
            // settings object is found.
            DbConfiguration newConfig = new DbConfiguration
                                {
                                    ConnectionTimeout = current.ConnectionTimeout,
                                    LogbookDatabaseLimitationMb = current.LogbookDatabaseLimitationMb,
                                    CommandTimeoutWriter = current.CommandTimeoutWriter,
                                    CommandTimeoutReader = current.CommandTimeoutReader,
                                    LogbookAutoDeletionTimeIntervalInMinutes = current.LogbookAutoDeletionTimeIntervalInMinutes,
                                    LogbookAutoDeletionReferenceTimeUtc = current.LogbookAutoDeletionReferenceTimeUtc,
                                    LogbookAutoDeletionIsTriggeredAtStartUp = current.LogbookAutoDeletionIsTriggeredAtStartUp,
                                    ConnectionString = current.ConnectionString,
                                    LogbookDbInstalled = current.LogbookDbInstalled,
                                    AutoDeleteEntriesOlderThanRetentionTime = current.AutoDeleteEntriesOlderThanRetentionTime,
                                    RetentionTimeInDays = current.RetentionTimeInDays
                                };
            // Resetting these two fields means every path that finds no usable database publishes
            // an empty string and false, not the previous values.
            newConfig.ConnectionString = string.Empty;
            newConfig.LogbookDbInstalled = false;
            var cfgProvider = ObjectRepositoryAccess.Current;

            // The as cast yields null when GetFirst returns nothing or an object of another type,
            // and both cases take the error branch below.
            var config = cfgProvider[typeof(LogbookSettingsDataObject)].GetFirst() as LogbookSettingsDataObject;

            // When ckeckDatabaseAndLogError is false, a missing settings object is not logged or
            // reported.
            if (config == null)
            {
                if (ckeckDatabaseAndLogError)
                {
                    Logger.ErrorFormat("Access to LogbookSettingsDataObject from object broker failed.");
                    systemLogger.SendSystemError(Resources.IDS_ACCESS_TO_CONNECTIONSTRING_FAILED);
                }
            }
            else
            {
                newConfig.ConnectionString = config.ConnectionString;
                // A null string becomes empty, and surrounding whitespace is removed, so "   "
                // counts as not configured.
                newConfig.ConnectionString = (newConfig.ConnectionString ?? string.Empty).Trim();
                if (string.IsNullOrEmpty(newConfig.ConnectionString))
                {
                    if (ckeckDatabaseAndLogError)
                    {
                        Logger.Info("Logbook database not configured.");
                        systemLogger.SendSystemInfo(Resources.IDS_LOGBOOK_DB_NOT_CONFIGURED);
                    }
                }
                else
                {
                    // The timeout is raised before CheckLogbook opens any connection, so the check
                    // already runs with the larger connect timeout.
                    newConfig.ConnectionString = AdjustConnectionString(newConfig.ConnectionString, newConfig.ConnectionTimeout);

                    if (ckeckDatabaseAndLogError)
                    {
                        // Only this path contacts SQL Server. Without the flag, a non-empty
                        // connection string is assumed to point to an installed database.
                        newConfig.LogbookDbInstalled = CheckLogbook(newConfig, systemLogger);
                    }
                    else
                    {
                        newConfig.LogbookDbInstalled = true;
                    }
                }

                // Retention settings are copied whenever the settings object exists, even if the
                // connection string is empty.
                newConfig.AutoDeleteEntriesOlderThanRetentionTime = config.AutoDeleteEntriesOlderThanRetentionTime;
                newConfig.RetentionTimeInDays = config.RetentionTimeInDays;
            }

            // The copy is compared with the current object; a difference publishes the copy and
            // logs the change.
            if (!Configuration.Equals(newConfig))
            {
                // The setter takes the lock. When Equals reports no difference, nothing is
                // published and nothing is logged.
                Configuration = newConfig;

                if (ckeckDatabaseAndLogError)
                {
                    Logger.InfoFormat("Configuration changed current config is: {0}", newConfig);
                }
            }
        }

        /// <summary>
        ///   Determines whether logbook can start
        ///   if the system is not a powerviewer.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if can start the logbook; otherwise, <c>false</c>.
        /// </returns>
        public bool CanStartLogbook()
        {
            // The logbook may start only when the object repository does not report a PowerViewer
            // configuration.
            return !PowerViewerInformationProvider.IsPowerViewerConfiguration(ObjectRepositoryAccess.Current);
        }

        #endregion

        /// <summary>
        ///   Checks the existence of the logbook database.
        /// </summary>
        /// <returns>
        ///   true if logbook database exists, false otherwise
        /// </returns>
        private static bool CheckLogbook(DbConfiguration newConfig, ISystemLogger systemLogger)
        {
            // Logs the string with any password masked, not the raw value.
            Logger.InfoFormat("CheckLogbook: with ConnectionString {0}", HidePassword(newConfig.ConnectionString));
            SqlConnectionStringBuilder connectionStringBuilder;
            try
            {
                // Parsing through the builder rejects a malformed string early. The builder's
                // normalized form is written back into newConfig, so that form is what gets
                // published.
                connectionStringBuilder =
                    new SqlConnectionStringBuilder(newConfig.ConnectionString);
                newConfig.ConnectionString = connectionStringBuilder.ConnectionString;
            }
            catch (Exception e)
            {
                Logger.ErrorFormat("Logbook ConnectionString for is not well-formed. ConnectionString: {0}, Exception: {1}", HidePassword(newConfig.ConnectionString), e);
                systemLogger.SendSystemError(Resources.IDS_LOGBOOK_CONNECTIONSTRING_NOT_WELL_FORMATED);
                return false;
            }

            // The catalog name is saved and the connection is pointed at the master system
            // database, so the existence check works even when the logbook database is missing.
            var dbName = connectionStringBuilder.InitialCatalog;
            connectionStringBuilder.InitialCatalog = "master";
            try
            {
                // The using blocks close the connection and reader on every return, including the
                // early false results inside them.
                using (var connection = new SqlConnection(connectionStringBuilder.ConnectionString))
                {
                    connection.Open();

                    using (var command = new SqlCommand(
                        "SELECT name, status, filename FROM sysdatabases WHERE name = @dbName",
                        connection))
                    {
                        // The name is passed as a parameter, not built into the SQL text.
                        command.Parameters.AddWithValue("@dbName", dbName);
                        using (SqlDataReader dataReader = command.ExecuteReader())
                        {
                            // Only the first matching row is read, and its fields are used only
                            // for the log line.
                            if (dataReader.Read())
                            {
                                string name = dataReader[0].ToString();
                                int status = (int)dataReader[1];
                                string filename = dataReader[2].ToString();
                                Logger.InfoFormat("CheckLogbook: Found LogbookDb Name={0} Status={1} Filename={2}", name, status, filename);
                            }
                            else
                            {
                                Logger.ErrorFormat("CheckLogbook: Logbook database {0} with ConnectionString {1} ", dbName, HidePassword(newConfig.ConnectionString));
                                systemLogger.SendSystemError(Resources.IDS_LOGBOOK_DB_DOES_NOT_EXIST);
                                return false;
                            }
                        }
                    }

                    // The same open connection is switched to the logbook database for the schema
                    // query.
                    connection.ChangeDatabase(dbName);

                    // Returns 0 when dbo.MetaAttributes is absent, otherwise the Value of one row
                    // from that table.
                    using (var command = new SqlCommand(
                        @"IF NOT EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[MetaAttributes]') AND type in (N'U'))
                                BEGIN
	                                SELECT 0 AS [SchemaVersion]
                                END
                                ELSE
                                BEGIN
	                                SELECT TOP 1 [Value] AS [SchemaVersion] FROM [dbo].[MetaAttributes]
                                END",
                        connection))
                    {
                        // An empty MetaAttributes table or a non-int Value makes this cast throw,
                        // and the outer catch then returns false.
                        int schemaVersion = (int)command.ExecuteScalar();
                        if (schemaVersion != CurrentSchemaVersion)
                        {
                            Logger.ErrorFormat("CheckLogbook: Incorrect Logbook schema version. CurrentSchemaVersion: {0} RecomendentedSchemaVersion: {1} ", schemaVersion, CurrentSchemaVersion);
                            systemLogger.SendSystemError(Resources.IDS_INCORRECT_LOGBOOK_SCHEMA_VERSION);
                            return false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure to connect or query, or an exception from a cast above, disables the
                // logbook by returning false after logging and reporting it.
                string logMessage = string.Format("Load of Logbook configuration failed, Logbook would be disabled. With ConnectionString: {0}", HidePassword(newConfig.ConnectionString));
                Logger.Error(logMessage, e);
                systemLogger.SendSystemError(Resources.IDS_LOAD_LOGBOOK_CONFIG_FAILED);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Raises the Connect Timeout in a connection string to at least the configured value, and
        /// never lowers it.
        /// </summary>
        private static string AdjustConnectionString(string connectionString, int connectionTimeout)
        {
            try
            {
                var builder = new SqlConnectionStringBuilder(connectionString);
                // For example, with the configured 300, a string saying Connect Timeout=30 (or
                // none, which the builder reads as 15) becomes 300, while 600 is kept.
                if (builder.ConnectTimeout < connectionTimeout)
                {
                    builder.ConnectTimeout = connectionTimeout;
                }

                return builder.ConnectionString;
            }
            catch (Exception)
            {
                // An unparsable string is returned unchanged, and CheckLogbook later reports it as
                // not well-formed.
                return connectionString;
            }
        }

        /// <summary>
        /// Masks the password in a connection string before it is logged.
        /// </summary>
        private static string HidePassword(string connectionString)
        {
            try
            {
                var builder = new SqlConnectionStringBuilder(connectionString);
                // The masking is applied only when a password is present, so strings using
                // integrated security come back unchanged apart from normalization.
                if (!string.IsNullOrEmpty(builder.Password))
                {
                    builder.Password = "*****";
                }

                return builder.ConnectionString;
            }
            catch (Exception)
            {
                // When the string cannot be parsed, none of it is returned, only this placeholder.
                return "<hidden>";
            }
        }
    }
}
