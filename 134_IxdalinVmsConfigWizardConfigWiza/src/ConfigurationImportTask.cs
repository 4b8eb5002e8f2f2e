/*
 * Imports a configuration file through EventBasedConfigurationImporter and turns the importer's
 * result event into this task's Done result. RunImpl checks the path and starts Import; the
 * import's success or failure is then reported from OnConfigurationImportResult. RunImpl raises
 * Done itself only for a bad path or an exception. UserName and Password are passed to the
 * importer unchanged.
 */
using System;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.Enums;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;

using log4net;

using System.IO;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.EventArguments;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// This class provides a method for importing configuration.
    /// </summary>
    public class ConfigurationImportTask : ExecutableTask
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ConfigurationImportTask));
        private readonly EventBasedConfigurationImporter eventBasedConfigurationImporter;

        #region Public Properties
        /// <summary>
        /// Gets or sets the file path to the configuration which should be imported.
        /// </summary>
        public string SourceFilePath { get; set; }

        /// <summary>
        /// Gets or sets the user name to login to the server.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the password to login to the server.
        /// </summary>
        public string Password { get; set; }
        #endregion

        public ConfigurationImportTask(EventBasedConfigurationImporter eventBasedConfigurationImporter)
        {
            if(eventBasedConfigurationImporter == null)
                throw new ArgumentNullException("eventBasedConfigurationImporter");

            this.eventBasedConfigurationImporter = eventBasedConfigurationImporter;
            // The handler stays attached for the task's lifetime, so every result event this
            // importer raises reaches this task.
            this.eventBasedConfigurationImporter.ConfigurationImportResult += this.OnConfigurationImportResult;
        }
        #region Private Methods

        private void OnConfigurationImportResult(object sender, ConfigurationImportEventArgs e)
        {
            switch (e.ImportState)
            {
                case ConfigurationImportState.InvalidLicense:
                    // Logs only, and raises no Done for this state.
                    Logger.Debug("Invalid license! Message is suppressed because for import invalid license is always ignored.");
                    break;
                // These three states fall through to a single failure result that carries the
                // state.
                case ConfigurationImportState.ImportIsNotPossible:
                case ConfigurationImportState.InvalidCredentials:
                case ConfigurationImportState.Error:
                    RaiseDone(new EnumDrivenTaskResult<ConfigurationImportState>(this, false, e.ImportState));
                    break;
                case ConfigurationImportState.Succeeded:
                    RaiseDone(new EnumDrivenTaskResult<ConfigurationImportState>(this, true, e.ImportState));
                    break;
                default:
                    // An unknown state throws from inside the event handler, back into the
                    // importer that raised the event.
                    throw new ArgumentOutOfRangeException("e");
            }
        }

        #endregion

        #region Protected Methods
        /// <summary>
        /// Import configuration.
        /// </summary>
        /// <remarks>
        /// After successfully operation, raises Done(result, true) event.
        /// In case of error raises Done(result, false) event. 
        /// </remarks>
        protected override void RunImpl()
        {
            try
            {
                // File.Exists also returns false for a path that cannot be accessed, which ends in
                // the same Error result.
                if (string.IsNullOrEmpty(this.SourceFilePath) || !File.Exists(this.SourceFilePath))
                {
                    Logger.Error("Error! Source file path is incorrect.");

                    this.RaiseDone(new EnumDrivenTaskResult<ConfigurationImportState>(this, false, ConfigurationImportState.Error));
                    return;
                }

                Logger.Debug("Configuration import is started.");

                // Returns without a result; Done follows from the importer's event.
                this.eventBasedConfigurationImporter.Import(this.SourceFilePath, this.UserName, this.Password);
            }
            catch (Exception exception)
            {
                Logger.Error(exception.Message, exception.InnerException);
                // An exception thrown while starting the import maps to Error, the same state as a
                // bad path.
                this.RaiseDone(new EnumDrivenTaskResult<ConfigurationImportState>(this, false, ConfigurationImportState.Error));
            }
        }
        #endregion
    }
}
