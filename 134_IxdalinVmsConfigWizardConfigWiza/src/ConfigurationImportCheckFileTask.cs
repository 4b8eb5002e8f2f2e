using System;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.Enums;
using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks.TaskExecutionResults;

using log4net;

using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// This class provides a method for checking the file for import.
    /// </summary>
    public class ConfigurationImportCheckFileTask : ExecutableTask
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ConfigurationImportCheckFileTask));

        #region Public Properties

        /// <summary>
        /// Gets or sets the file path to the configuration which should be imported.
        /// </summary>
        public string SourceFilePath { get; set; }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Checks the file for import.
        /// </summary>
        /// <remarks>
        /// After successfully operation, raises Done(result, true) event.
        /// In case of error raises Done(result, false) event. 
        /// </remarks>
        protected override void RunImpl()
        {
            // A null or empty path is reported as Error, not InvalidFile, because no file was
            // opened.
            if (string.IsNullOrEmpty(this.SourceFilePath))
            {
                Logger.Error("Error! Source file path is incorrect.");

                this.RaiseDone(new EnumDrivenTaskResult<ConfigurationImportState>(this, false, ConfigurationImportState.Error));
                return;
            }

            // The file counts as valid when FileStorage can open it; its contents are not read any
            // further here.
            IElementStorage elementStorage = new FileStorage();

            try
            {
                elementStorage.Open(this.SourceFilePath);

                this.RaiseDone(new EnumDrivenTaskResult<ConfigurationImportState>(this, true, ConfigurationImportState.Succeeded));
                return;
            }
            catch (Exception e)
            {
                Logger.Error(e.Message, e.InnerException);

                // Any failure to open the file is reported as InvalidFile.
                this.RaiseDone(new EnumDrivenTaskResult<ConfigurationImportState>(this, false, ConfigurationImportState.InvalidFile));
                return;
            }
            finally
            {
                // Close runs on every path after the storage was created, including when Open
                // threw.
                elementStorage.Close();
            }
        }

        #endregion
    }
}
