/*
 * Stands in for the repository access object when it must not be used. Every member except
 * RepositoryService, including the getters and the one setter, formats the stored error message
 * together with the current stack trace, logs it as an error and throws a RepositoryException
 * carrying the same text. RepositoryService returns null without logging. Because the stack trace
 * is captured at the moment of the call, each log entry shows which caller reached the wrapper.
 * Nothing is remembered between calls, so every repeated call logs again.
 */
using Ixdalin.Utilities;
using ObjectRepository.Storage;
using ObjectRepository.Packages.Vms;
using System;
using ObjectRepository.Vms.Accessor;
using ObjectRepository.Vms.Wcf;
using ObjectRepository.Types;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.EventsAndAlarms.SettingFactory;
using ObjectRepository.Elements;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.SnmpTrap;
using ObjectRepository.Packages.FeatureSupport;
using ObjectRepository.Packages.Schedules;

namespace ObjectRepository.Vms
{
    /// <summary>
    /// This is a wrapper class for the real ObjectRepositoryAccess implementation.
    /// 
    /// It logs an error and throws, when one tries to access it.
    /// </summary>
    public class ObjectRepositoryAccessWrapperWithErrorLogging : IObjectRepositoryAccess
    {
        /// <summary>
        /// Entries are written under the logger named for ObjectRepositoryAccessDefaultImpl rather
        /// than this class, so log settings for that type also control these errors.
        /// </summary>
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(ObjectRepositoryAccessDefaultImpl));

        /// <summary>
        /// the wrapped object
        /// </summary>
        private readonly IObjectRepositoryAccess wrapped;

        /// <summary>
        /// The passed in error message
        /// </summary>
        private readonly string errorMessage;

        /// <summary>
        /// Both values are stored as given. A null errorMsg is formatted as an empty string, so the
        /// logged text then starts directly with " StackTrace:".
        /// </summary>
        public ObjectRepositoryAccessWrapperWithErrorLogging(IObjectRepositoryAccess wrapped, string errorMsg)
        {
            this.wrapped = wrapped;
            this.errorMessage = errorMsg;
        }

        #region IObjectRepositoryAccess Members

        /// <see cref="IObjectRepositoryAccess.EventSettingFactory"/>
        public EventSettingItemFactory EventSettingFactory
        {
            get
            {
                // Example: with errorMessage "Repository closed", the text is "Repository closed
                // StackTrace:", then a newline, then the stack lines of this getter and its
                // callers; the exception message is identical to the log line.
                var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
                Logger.Error(msg);
                throw new RepositoryException(msg);
            }
        }

        /// <see cref="IObjectRepositoryAccess.GetLogicalTreeLocation"/>
        public string GetLogicalTreeLocation(CameraDataObject camera)
        {
            // Methods follow the same pattern as the getters: the camera argument is not looked at
            // before the throw.
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        /// <see cref="IObjectRepositoryAccess.StateConditionFactory"/>
        public StateConditionFactory StateConditionFactory
        {
            get
            {
                var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
                Logger.Error(msg);
                throw new RepositoryException(msg);
            }
        }
        #endregion

        #region IObjectRepositoryAccess Members

        /// <see cref="IObjectRepositoryAccess.Reset()"/>
        public void Reset()
        {
            // Reset fails here as well, so no member of this class takes the object out of its
            // failing state.
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }
        #endregion

        #region IObjectRepositoryAccess Members

        /// <see cref="IObjectRepositoryAccess.LocalDatabaseManager"/>
        public Database LocalDatabaseManager
        {
            get
            {
                // The getter throws before any Database exists, so a caller that wraps the result
                // in a using block never receives an object to dispose.
                var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
                Logger.Error(msg);
                throw new RepositoryException(msg);
            }
        }
        #endregion

        #region IObjectRepositoryAccess Members

        /// <see cref="IObjectRepositoryAccess.RepositoryService"/>
        public WcfRepositoryServiceClient RepositoryService
        {
            get
            {
                // Unlike every other member, this getter neither logs nor throws; callers receive
                // null and must check for it before using the service.
                return null;
            }
        }

        #endregion

        #region IObjectRepositoryAccess Members

        /// <see cref="IObjectRepositoryAccess.BackupAndEncryptDatabase"/>
        public void BackupAndEncryptDatabase()
        {
            // The backup is never started, and no file is touched before the exception.
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        #endregion

        #region IObjectRepositoryAccess Members

        /// <see cref="IObjectRepositoryAccess.CloseAndRenameElementsFile"/>
        public void CloseAndRenameElementsFile(string suffix)
        {
            // The suffix is ignored, and no file is closed or renamed.
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        #endregion

        #region IObjectRepositoryAccess Members

        /// <see cref="IObjectRepositoryAccess.UpgradeDatabase"/>
        public bool UpgradeDatabase(StorageManager database)
        {
            // The StorageManager passed in is left as it is, and no bool result is ever produced.
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        #endregion

        #region IObjectRepositoryAccess Members

        /// <see cref="IObjectRepositoryAccess.CreateObjectBroker"/>
        public ObjectBroker CreateObjectBroker()
        {
            // No broker is created, so code that expects a fresh ObjectBroker from here gets the
            // RepositoryException instead.
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        #endregion

        #region IObjectRepositoryAccess Members

        /// <see cref="IObjectRepositoryAccess.CreateElementProvider"/>
        public IElementProvider CreateElementProvider()
        {
            // The exception is raised at the creation call itself, before any using block could
            // take ownership of a provider.
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        #endregion

        #region IObjectRepositoryAccess Members


        /// <see cref="IObjectRepositoryAccess.RemoteVersion"/>
        public ElementVersion RemoteVersion
        {
            get
            {
                // The remote version query fails the same way, and no remote state is read.
                var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
                Logger.Error(msg);
                throw new RepositoryException(msg);
            }
        }
 
        /// <see cref="IObjectRepositoryAccess.RemoteProvider"/>
        public IElementProvider RemoteProvider
        {
            get
            {
                // No remote provider is handed out, so nothing can be synchronised through this
                // object.
                var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
                Logger.Error(msg);
                throw new RepositoryException(msg);
            }
        }

        /// <see cref="IObjectRepositoryAccess.Latest"/>
        public ObjectBroker Latest
        {
            get
            {
                // Each read of Latest logs and throws, so code that reads the property several
                // times produces one log entry per read.
                var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
                Logger.Error(msg);
                throw new RepositoryException(msg);
            }
        }

        /// <see cref="IObjectRepositoryAccess.CreateTemporaryLatest"/>
        public IObjectBroker CreateTemporaryLatest()
        {
            // No temporary broker is created, and nothing needs disposing afterwards.
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        /// <see cref="IObjectRepositoryAccess.Current"/>
        public IObjectBroker Current
        {
            get
            {
                var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
                Logger.Error(msg);
                throw new RepositoryException(msg);
            }
        }

        /// <see cref="IObjectRepositoryAccess.InstallPackages()"/>
        public bool InstallPackages()
        {
            // Both InstallPackages overloads throw instead of returning false, so callers cannot
            // read a failure from the result.
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        /// <see cref="IObjectRepositoryAccess.SchemaUpdated"/>
        public bool SchemaUpdated
        {
            get
            {
                // Reading SchemaUpdated throws rather than reporting either true or false.
                var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
                Logger.Error(msg);
                throw new RepositoryException(msg);
            }
        }

        /// <see cref="IObjectRepositoryAccess.InstallPackages(ObjectBroker broker)"/>
        public bool InstallPackages(ObjectBroker broker)
        {
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        /// <see cref="IObjectRepositoryAccess.ProgressMeter(ObjectBroker broker)"/>
        public ObjectCommitProgressMeter ProgressMeter(ObjectBroker broker)
        {
            // No progress meter is created for the broker passed in.
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        /// <see cref="IObjectRepositoryAccess.Invalidate"/>
        public void Invalidate()
        {
            // Invalidate also throws, so cleanup code that calls it in a finally block replaces
            // any earlier exception with this one.
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        /// <see cref="IObjectRepositoryAccess.Commit"/>
        public void Commit()
        {
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        /// <see cref="IObjectRepositoryAccess.Commit"/>
        public void Commit(string user)
        {
            // Both Commit overloads throw, and the user argument is not recorded.
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        /// <see cref="IObjectRepositoryAccess.RequestActivation"/>
        public bool RequestActivation
        {
            get
            {
                var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
                Logger.Error(msg);
                throw new RepositoryException(msg);
            }
        }

        /// <see cref="IObjectRepositoryAccess.CurrentConfigurationHasChanged"/>
        public bool CurrentConfigurationHasChanged
        {
            get
            {
                // The change flag cannot be read, so callers that poll it receive this exception
                // on every poll.
                var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
                Logger.Error(msg);
                throw new RepositoryException(msg);
            }
        }

        /// <see cref="IObjectRepositoryAccess.ResetActivationRequest"/>
        public void ResetActivationRequest(string user)
        {
            // The user argument is not used, and no activation request is reset.
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        /// <see cref="IObjectRepositoryAccess.CurrentWorkingVersion"/>
        public ObjectRepositoryVersion CurrentWorkingVersion
        {
            get
            {
                var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
                Logger.Error(msg);
                throw new RepositoryException(msg);
            }
            set
            {
                // The setter throws too, so assigning a version has no effect beyond the log entry
                // and the exception.
                var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
                Logger.Error(msg);
                throw new RepositoryException(msg);
            }
        }

        /// <see cref="IObjectRepositoryAccess.LabelConfig"/>
        public void LabelConfig(ObjectBroker broker, string user, string label, ConfigMergeInfo baseLine)
        {
            // No label is written, and broker, user, label and baseLine are not examined.
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        /// <see cref="IObjectRepositoryAccess.GetCurrentBaseLine"/>
        public ConfigMergeInfo GetCurrentBaseLine(ObjectBroker broker)
        {
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        /// <see cref="IObjectRepositoryAccess.SetCurrentConfig(string user, ElementVersion version)"/>
        public void SetCurrentConfig(string user, ElementVersion version)
        {
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        /// <see cref="IObjectRepositoryAccess.SetCurrentConfig(string user, ElementVersion version, bool forceRestart)"/>
        public void SetCurrentConfig(string user, ElementVersion version, bool forceRestart)
        {
            // Neither SetCurrentConfig overload changes the current config, and forceRestart makes
            // no difference.
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        /// <see cref="IObjectRepositoryAccess.GetConfigLabelHistory"/>
        public ConfigLabel[] GetConfigLabelHistory()
        {
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        /// <see cref="IObjectRepositoryAccess.GetConfigLabelHistory(ConfigLabelReadDelegate, bool)"/>
        public void GetConfigLabelHistory(ConfigLabelReadDelegate labelRead, bool ascending)
        {
            // The delegate overload throws before calling labelRead even once, whatever ascending
            // is.
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        /// <see cref="IObjectRepositoryAccess.GetLatestConfigLabel"/>
        public ConfigLabel GetLatestConfigLabel()
        {
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
            
        }

        /// <see cref="IObjectRepositoryAccess.GetDefaultEventSetting"/>
        public EventSettingItem GetDefaultEventSetting(EventTypeDataObject eventObject)
        {
            // No default setting is produced for the event type, and eventObject is not read.
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        /// <see cref="IObjectRepositoryAccess.GenerateNewServerId"/>
        public void GenerateNewServerId()
        {
            // No new server id is generated.
            var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
            Logger.Error(msg);
            throw new RepositoryException(msg);
        }

        /// <inheritdoc cref="IObjectRepositoryAccess.DefaultAlwaysSchedule"/>
        public ScheduleDataObject DefaultAlwaysSchedule
        {
            get
            {
                // The last member follows the same pattern: each read logs the message with the
                // stack trace and throws.
                var msg = string.Format("{0} StackTrace:\n{1}", errorMessage, Environment.StackTrace);
                Logger.Error(msg);
                throw new RepositoryException(msg);
            }
        }
        #endregion
    }
}
