using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.EventsAndAlarms.SettingFactory;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Packages.SnmpTrap;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.Core;
using ObjectRepository.Storage;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace ObjectRepository.Vms
{
    /// <summary>
    /// This interface can be used to access object repository da.
    /// A local database is used by default, but it can also be connected to the remote repository.
    /// </summary>
    public interface IObjectRepositoryAccess
    {
        /// <summary>
        /// Factory for event setting items.
        /// </summary>
        EventSettingItemFactory EventSettingFactory { get; }
        /// <summary>
        /// Factory for state conditions.
        /// </summary>
        StateConditionFactory StateConditionFactory { get; }
        /// <summary>
        /// Gives access to the config client database manager.
        /// </summary>
        Database LocalDatabaseManager { get; }

        /// <summary>
        /// Gives access to the configuration wel-service.
        /// </summary>
        Wcf.WcfRepositoryServiceClient RepositoryService { get; }

        /// <summary>
        /// Returns the remote version.
        /// </summary>
        Types.ElementVersion RemoteVersion { get; }

        /// <summary>
        /// Returns the used remote element provider.
        /// </summary>
        IElementProvider RemoteProvider { get; }

        /// <summary>
        /// Returns newest broker from the latest updated local repository.
        /// A copy of the repository. used to test new configurations, i.e. reading/writing is allowed.
        /// Use ObjectRepositoryVersion or accept IObjectBroker via DI to get a specific version.
        /// </summary>
        ObjectBroker Latest { get; }

        /// <summary>Returns temporal latest version. Disposal of broker will revert to old version.
        /// A copy of the repository. Used to test new configurations, i.e. reading/writing is allowed.
        /// </summary>
        IObjectBroker CreateTemporaryLatest();

        /// <summary>Returns current version.
        /// Read only version of repository. This object repository must not be commited.
        /// Use ObjectRepositoryVersion or accept IObjectBroker via DI to get a specific version.
        /// </summary>
        IObjectBroker Current { get; }

        /// <summary>
        /// Returns whether the schema has updated.
        /// </summary>
        bool SchemaUpdated { get; }

        /// <summary>
        /// Returns whether the activation request has been set and executed (server restart).
        /// </summary>
        bool RequestActivation { get; }

        /// <summary>
        /// Returns if the current configuration has changed.
        /// </summary>
        bool CurrentConfigurationHasChanged { get; }

        /// <summary>
        /// Default schedule "All the time".
        /// </summary>
        ScheduleDataObject DefaultAlwaysSchedule { get; }

        /// <summary>
        /// Provides information about client restart requirements.
        /// </summary>
        Accessor.ObjectRepositoryVersion CurrentWorkingVersion { get; set; }

        /// <summary>
        /// Returns the specific logical tree path of the camera
        /// </summary>
        string GetLogicalTreeLocation(CameraDataObject camera);

        /// <summary>
        /// Resets the local config database with connection error.
        /// </summary>
        void Reset();

        /// <summary>
        /// Backups the current version database, and encrypt it.
        /// </summary>
        void BackupAndEncryptDatabase();

        /// <summary>
        /// Closes the element file base and rename the .cfg and .gz file name with the given suffix.
        /// </summary>
        void CloseAndRenameElementsFile(string suffix);

        /// <summary>
        /// Upgtade Datbase. Return true if the database
        /// is updated.
        /// </summary>
        bool UpgradeDatabase(StorageManager database);

        /// <summary>
        /// Creates the Object Repository Broker.
        /// </summary>
        ObjectBroker CreateObjectBroker();

        /// <summary>
        /// Gets the remote Element Provider.
        /// </summary>
        IElementProvider CreateElementProvider();

        /// <summary>
        /// Installs Object repository packages.
        /// </summary>
        bool InstallPackages();

        /// <summary>
        /// Installs Object repository packages.
        /// </summary>
        bool InstallPackages(ObjectBroker broker);

        /// <summary>
        /// Gets commit progress meter.
        /// </summary>
        ObjectCommitProgressMeter ProgressMeter(ObjectBroker broker);

        /// <summary>
        /// Invalidates all cached broker instances forcing the next broker get a new fully initialized working copy
        /// of the object repository
        /// </summary>
        void Invalidate();

        /// <summary>
        /// Commits current updates of broker.
        /// </summary>
        void Commit();

        /// <summary>
        /// Commits current updates of broker.
        /// </summary>
        void Commit(string user);

        /// <summary>
        /// Resets the activation request flag.
        /// </summary>
        void ResetActivationRequest(string user);

        /// <summary>
        /// Sets the configuration label after a new configuration activation.
        /// </summary>
        void LabelConfig(ObjectBroker broker, string user, string label, ConfigMergeInfo baseLine);

        /// <summary>
        /// Gets the baseline information about the current config.
        /// </summary>
        ConfigMergeInfo GetCurrentBaseLine(ObjectBroker broker);

        /// <summary>
        /// Sets the current configuration.
        /// </summary>
        void SetCurrentConfig(string user, Types.ElementVersion version);

        /// <summary>
        /// Sets the current configuration.
        /// </summary>
        void SetCurrentConfig(string user, Types.ElementVersion version, bool forceRestart);

        /// <summary>
        /// Gets the history of previous configs in descending order.
        /// </summary>
        ConfigLabel[] GetConfigLabelHistory();

        /// <summary>
        /// Invokes the given method on each config label.
        /// </summary>
        /// <param name="labelRead">Will be invoked on each config label until it returns false.</param>
        void GetConfigLabelHistory(ConfigLabelReadDelegate labelRead, bool ascending);

        /// <summary>
        /// Retrieves only the most recent history config label from the database.
        /// </summary>
        ConfigLabel GetLatestConfigLabel();

        /// <summary>
        /// Gets the default event setting.
        /// </summary>
        EventSettingItem GetDefaultEventSetting(EventTypeDataObject eventObject);

        /// <summary>
        /// Generates anew Server Id
        /// </summary>
        void GenerateNewServerId();
    }

    /// <summary>
    /// Enables immplementers to do some initialization after the OR core package had been
    /// installed.
    /// </summary>
    public interface IPackageInstaller
    {
        /// <summary>
        /// Called after the core package is installed, so core types are available to the
        /// implementer.
        /// </summary>
        void InstallPackages();
    }

    /// <summary>
    /// Returning false stops the history walk early.
    /// </summary>
    public delegate bool ConfigLabelReadDelegate(ConfigLabel label);

    /// <summary>
    /// Delegates called when the objects are committed.
    /// Is used to log the config activation process.
    /// </summary>
    /// <param name="totalCommittedObjects">Total objects committed.</param>
    public delegate void ObjectsCommittedHandler(int totalCommittedObjects);

    /// <summary>
    /// Contains information about the current commit process.
    /// </summary>
    public interface ObjectCommitProgressMeter
    {
        /// <summary>
        /// Returns the number of objects set to commit.
        /// </summary>
        uint ObjectsToCommit { get; }

        /// <summary>
        /// Raised when objects are committed.
        /// </summary>
        event ObjectsCommittedHandler ObjectsCommited;

        /// <summary>
        /// Returns the broker for which the objects are committed.
        /// </summary>
        ObjectBroker Broker { get; }

    }

    /// <summary>
    /// The connection storage (local configuration file) 
    /// </summary>
    public enum ConnectionStorageType
    {
        /// <summary>
        /// File storage type
        /// </summary>
        File
    }

    /// <summary>
    /// An element provider that can also hold leases keyed by a Guid.
    /// </summary>
    internal interface IBinaryElementProvider : IElementProvider
    {
        /// <summary>
        /// Returns whether the lease for the given id was granted.
        /// </summary>
        bool RequestLease(Guid guid);
        /// <summary>
        /// Releases the lease taken by RequestLease for the same id.
        /// </summary>
        void DropLease(Guid guid);
    }

}
