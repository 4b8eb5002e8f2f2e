using System;
using ObjectRepository.Elements;
using ObjectRepository.Vms.Wcf;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.EventsAndAlarms.SettingFactory;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Storage;
using ObjectRepository.Types;
using ObjectRepository.Vms.Accessor;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vcs;

namespace ObjectRepository.Vms
{
    /// <summary>
    /// Single access point for the configuration repository; the static ObjectRepositoryAccess
    /// forwards every member here, so an implementation swapped in through it changes all of them
    /// at once.
    /// </summary>
    [CLSCompliant(false)]
    public partial interface IObjectRepositoryAccess
    {
        EventSettingItemFactory EventSettingFactory { get; }

        StateConditionFactory StateConditionFactory { get; }

        /// <summary>
        /// Gets the database manager.
        /// The caller needs to implement a using clause.
        /// </summary>
        /// <value>The database manager.</value>
        Storage.Database LocalDatabaseManager { get; }

        bool UpgradeDatabase(StorageManager database);

        ObjectBroker CreateObjectBroker();

        IElementProvider CreateElementProvider();

        ElementVersion RemoteVersion { get; }

        WcfRepositoryServiceClient RepositoryService { get; }

        IElementProvider RemoteProvider { get; }

        ObjectBroker Latest { get; }

        IObjectBroker CreateTemporaryLatest();

        IObjectBroker Current { get; }

        bool InstallPackages();

        bool SchemaUpdated { get; }

        bool InstallPackages(ObjectBroker broker);

        ObjectCommitProgressMeter ProgressMeter(ObjectBroker broker);

        void Invalidate();

        /// <summary>
        /// Commit and SetCurrentConfig are called in that order during migration, so the new
        /// configuration version is only set once the commit has run.
        /// </summary>
        void Commit();

        void Commit(string user);

        bool RequestActivation { get; }

        bool CurrentConfigurationHasChanged { get; }

        void ResetActivationRequest(string user);

        string GetLogicalTreeLocation(CameraDataObject camera);

        /// <summary>
        /// This is a special method to force reset an objectbroker.
        /// </summary>
        void Reset();

        ObjectRepositoryVersion CurrentWorkingVersion { get; set; }

        void LabelConfig(ObjectBroker broker, string user, string label, ConfigMergeInfo baseLine);

        ConfigMergeInfo GetCurrentBaseLine(ObjectBroker broker);

        void SetCurrentConfig(string user, ElementVersion version);

        /// <summary>
        /// Sets the config of the local storage to the specified version.
        /// </summary>
        /// <param name="user">name of logged in user</param>
        /// <param name="version">version to rollback</param>
        /// <param name="forceRestart">if true restart is forced</param>
        void SetCurrentConfig(string user, ElementVersion version, bool forceRestart);

        ConfigLabel[] GetConfigLabelHistory();

        void GetConfigLabelHistory(ConfigLabelReadDelegate labelRead, bool ascending);

        ConfigLabel GetLatestConfigLabel();

        EventSettingItem GetDefaultEventSetting(EventTypeDataObject eventObject);

        /// <summary>
        /// Gets the default schedule object.
        /// </summary>
        /// <value>The default schedule object.</value>
        ScheduleDataObject DefaultAlwaysSchedule { get; }

        /// <summary>
        /// Closes the elements file, renames it by appending the specified suffix, and deletes any sidecar files.
        /// </summary>
        /// <param name="suffix">Suffix to append to the original filename when renaming</param>
        void CloseAndRenameElementsFile(string suffix);

        /// <summary>
        /// Exposed so the facade can forward it; the shown code never calls it during
        /// initialization.
        /// </summary>
        void GenerateNewServerId();
    }
}
