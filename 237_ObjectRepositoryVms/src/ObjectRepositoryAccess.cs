#region Using Directives

using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO;
using static Ixdalin.Configuration.ConfigurationMode;
using log4net;
using ObjectRepository.Packages.SnmpTrap;
using ObjectRepository.Packages.EventsAndAlarms.SettingFactory;
using EventSettingItemFactory = ObjectRepository.Packages.EventsAndAlarms.SettingFactory.EventSettingItemFactory;
using ObjectRepository.Packages.Core;
using Vcs = ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Schedules;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Storage;
using ObjectRepository.Types;
using ObjectRepository.Vms.Wcf;
using ObjectRepository.Vms.Accessor;
using StorageManager = ObjectRepository.Storage.StorageManager;

#endregion

namespace ObjectRepository.Vms
{
	/// <summary>
	/// This class provides the IObjectRepositoryAccess implementation to operate on the repository. Before using the
	/// repository the Latest property must be called once to initialize the repository. Further calls to this property
	/// can be used to get the latest version.
	/// After initialization the repository can be modified, commited and labelled.
	/// </summary>
	public static class ObjectRepositoryAccess
	{
        private static IObjectRepositoryAccess repAccess;
        private static readonly ILog Logger;
        private const string OriginalStandardGartevoSuffix = ".OriginalStandardGartevo.bak";

        static ObjectRepositoryAccess()
        {
            Logger = LogManager.GetLogger(typeof (ObjectRepositoryAccess));
            repAccess = new ObjectRepositoryAccessDefaultImpl();
        }

        /// <summary>
        /// Returns whichever implementation is active now, which changes after
        /// OverrideObjectRepositoryAccessImplementation or the viewer-only switch.
        /// </summary>
        public static IObjectRepositoryAccess ObjectRepositoryAccessImpl
        {
            get { return repAccess; }
        }

        /// <summary>
        /// Replaces the implementation for every later static call; members already fetched from
        /// the old one, such as a broker, stay tied to it.
        /// </summary>
        public static void OverrideObjectRepositoryAccessImplementation(IObjectRepositoryAccess newRepAccess)
        {
            repAccess = newRepAccess;
        }
        /// <summary>
        /// Order matters: the compatibility check reads the broker that LoadLatest has just loaded
        /// and migrated.
        /// </summary>
        public static void InitializeRepository()
        {
            LoadLatest();
            HandlePvcCompatibility();
        }

        private static void LoadLatest()
        {
            // Reading Latest initializes the repository and must happen before packages are
            // installed; the local is kept only for that side effect.
            ObjectBroker broker = Latest;

            InstallPackages();
            // After a schema upgrade the migrated data is committed first and then marked as the
            // latest label version, so the stored config version matches the new schema.
            if (SchemaUpdated)
            {
                Commit();
                SetCurrentConfig("SYSTEM", MigrationHelper.GetLatestLabel().Version);
            }
        }

        public static EventSettingItemFactory EventSettingFactory { get { return repAccess.EventSettingFactory; } }

        public static string GetLogicalTreeLocation(CameraDataObject camera)
        {
            return repAccess.GetLogicalTreeLocation(camera);
        }

        public static StateConditionFactory StateConditionFactory { get { return repAccess.StateConditionFactory; } }

        /// <summary>
        /// This is a special method to force reset an objectbroker.
        /// </summary>
        public static void Reset()
        {
            repAccess.Reset();
        }

        /// <summary>
        /// Gets the database manager.
        /// </summary>
        /// <value>The database manager.</value>
        public static Storage.Database LocalDatabaseManager
        {
            get { return repAccess.LocalDatabaseManager; }
        }

        public static bool UpgradeDatabase(StorageManager database)
        {
            return repAccess.UpgradeDatabase(database);
        }

        public static ObjectBroker CreateObjectBroker()
        {
            return repAccess.CreateObjectBroker();
        }

        public static IElementProvider CreateElementProvider()
        {
            return repAccess.CreateElementProvider();
        }

        public static ElementVersion RemoteVersion
		{
			get
            { 
                return repAccess.RemoteVersion;
			}
		}

        public static WcfRepositoryServiceClient RepositoryService
        {
            get { return repAccess.RepositoryService; }
        }

        public static IElementProvider RemoteProvider
        {
            get 
            {
                return repAccess.RemoteProvider;
			}
		}

        public static ObjectBroker Latest
        {
            get { return repAccess.Latest; }
        }

        public static IObjectBroker CreateTemporaryLatest()
        {
            return repAccess.CreateTemporaryLatest();
        }

        public static IObjectBroker Current
        {
            get { return repAccess.Current; }
        }

        public static bool InstallPackages()
        {
            return repAccess.InstallPackages();
        }

        public static bool SchemaUpdated
        {
            get
            {
                return repAccess.SchemaUpdated;
            }
        }

        public static bool InstallPackages(ObjectBroker broker)
        {
            return repAccess.InstallPackages(broker);
        }

        public static ObjectCommitProgressMeter ProgressMeter(ObjectBroker broker)
        {
            return repAccess.ProgressMeter(broker);
        }

        public static void Invalidate()
        {
            repAccess.Invalidate();
        }

        public static void Commit()
        {
            repAccess.Commit();
        }

        public static void Commit(string user)
		{
            repAccess.Commit(user);
        }

        public static bool RequestActivation
        {
            get { return repAccess.RequestActivation; }
        }

        public static bool CurrentConfigurationHasChanged
        {
            get { return repAccess.CurrentConfigurationHasChanged; }
        }

        public static void ResetActivationRequest(string user)
        {
            repAccess.ResetActivationRequest(user);
        }

        public static ObjectRepositoryVersion CurrentWorkingVersion
        {
            get
            {
                return repAccess.CurrentWorkingVersion;
            }
            set
            {
                repAccess.CurrentWorkingVersion = value;
            }
        }

        public static void LabelConfig(ObjectBroker broker, string user, string label, ConfigMergeInfo baseLine)
        {
            repAccess.LabelConfig(broker, user, label, baseLine);
        }

        public static ConfigMergeInfo GetCurrentBaseLine(ObjectBroker broker)
        {
            return repAccess.GetCurrentBaseLine(broker);
        }

        public static void SetCurrentConfig(string user, ElementVersion version)
        {
            repAccess.SetCurrentConfig(user, version);
        }

        public static void SetCurrentConfig(string user, ElementVersion version, bool forceRestart)
        {
            repAccess.SetCurrentConfig(user, version, forceRestart);
        }

        public static ConfigLabel[] GetConfigLabelHistory()
        {
            return repAccess.GetConfigLabelHistory();
        }

        public static void GetConfigLabelHistory(ConfigLabelReadDelegate labelRead, bool ascending)
        {
            repAccess.GetConfigLabelHistory(labelRead, ascending);
        }

        public static ConfigLabel GetLatestConfigLabel()
        {
            return repAccess.GetLatestConfigLabel();
        }

        public static EventSettingItem GetDefaultEventSetting(EventTypeDataObject eventObject)
        {
            return repAccess.GetDefaultEventSetting(eventObject);
        }

        /// <summary>
        /// Gets the default schedule object.
        /// </summary>
        /// <value>The default schedule object.</value>
        public static ScheduleDataObject DefaultAlwaysSchedule
        {
            get { return repAccess.DefaultAlwaysSchedule; }
        }

        public static void CloseAndRenameElementsFile(string suffix)
        {
            repAccess.CloseAndRenameElementsFile(suffix);
        }

        /// <summary>
        /// A version of 1 marks a freshly created configuration, which needs no check. Otherwise,
        /// on a viewer-only installation whose stored configuration is not a viewer one, the old
        /// elements file is moved aside and a new default implementation loads a fresh viewer
        /// configuration.
        /// </summary>
        private static void HandlePvcCompatibility()
        {
            var broker = ObjectRepositoryAccess.Latest;
            var regBasedInstallTypeInfoProvider = new RegistryBasedInstallationTypeInfoProvider();
            var currentConfigVersion = broker[typeof(CurrentConfigVersion)].GetFirst<CurrentConfigVersion>();

            if (currentConfigVersion != null && currentConfigVersion.Version == ElementVersion.Initial)
            {
                Logger.Debug("New configuration!");
            }
            else
            {
                if (regBasedInstallTypeInfoProvider.IsInstallationTypePowerViewer() && 
                    !Packages.PowerViewerInformationProvider.IsPowerViewerConfiguration(broker))
                {
                    // The file is renamed rather than deleted so the original configuration is
                    // kept next to the new one.
                    CloseAndRenameElementsFile(OriginalStandardGartevoSuffix);

                    // A new implementation is needed because the old one still holds the closed
                    // file; LoadLatest then recreates and migrates from scratch.
                    OverrideObjectRepositoryAccessImplementation(new ObjectRepositoryAccessDefaultImpl());
                    LoadLatest();
                    Logger.Debug("Old GARTEVO configuration found and renamed, new GARTEVO Viewer configuration created!");
                }
                else
                {
                    Logger.Debug("The configuration matches with the installation!");
                }
            }
        }

        public static void GenerateNewServerId()
        {
            repAccess.GenerateNewServerId();
        }

    }

    /// <summary>
    /// This interface can be used to access object repository da.
    /// A local database is used by default, but it can also be connected to the remote repository.
    /// </summary>
    public partial interface IObjectRepositoryAccess
    {
        /// <summary>
        /// Backups the current version database, and encrypt it.
        /// </summary>
        void BackupAndEncryptDatabase();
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
