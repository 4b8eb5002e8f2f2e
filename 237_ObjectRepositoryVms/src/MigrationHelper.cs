/*
 * Moves a stored configuration between versions and sources. It runs external migrator processes
 * over a file store, upgrades the schema in process, and merges, copies or overwrites snapshots
 * into a live broker. UpgradeSchema runs UpgradePackages first, then applies the schema upgrade
 * and points CurrentConfigVersion at the latest label version through a broker opened on the same
 * connection string. Each snapshot import records a ConfigMergeInfo carrying the snapshot's Ident
 * and latest version, and IsOverwriteRequired and IsDeltaLeftForMerge look these records up when
 * the next snapshot arrives. When an overwrite fails, Rollback restores an earlier element version
 * and reinstalls packages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ixdalin.Utilities;
using log4net;
using ObjectRepository.Elements;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.FeatureSupport;
using ObjectRepository.Packages.SnmpTrap;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Storage.FileStorage.Encryption;
using ObjectRepository.Tools;
using ObjectRepository.Types;
using ObjectRepository.Vms.Accessor;
using Debug=System.Diagnostics.Debug;

namespace ObjectRepository.Vms
{
    /// <summary>
    /// Summary description for MigrationHelper.
    /// </summary>
    public sealed class MigrationHelper
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(MigrationHelper));

        /// <summary>
        /// Labels the current baseline as user SYSTEM. The label text is the MigratedToVersion
        /// resource followed by the product version of the running application.
        /// </summary>
        public static void LabelMigratedVersion(ObjectBroker broker)
        {
            ConfigMergeInfo baseLine = ObjectRepositoryAccess.GetCurrentBaseLine(broker);
            ObjectRepositoryAccess.LabelConfig(broker, "SYSTEM", Resources.Resources.MigratedToVersion + GetRuntimeProductVersion(), baseLine);
        }
        public static ConfigLabel GetLatestLabel()
        {
            return ObjectRepositoryAccess.GetLatestConfigLabel();
        }

        /// <summary>
        /// Application.ProductVersion describes the hosting Windows Forms application, so the value
        /// follows the executable that runs this code rather than this library.
        /// </summary>
        public static string GetRuntimeProductVersion()
        {
            var productVersion = Application.ProductVersion;
            return productVersion;
        }

        /// <summary>
        /// Merges the snapshot's changes from startVersion up to the highest possible version into
        /// the broker, excluding the listed bookkeeping types. It then adds a ConfigMergeInfo that
        /// ties the snapshot's Ident and latest version to baseLine; IsDeltaLeftForMerge later
        /// reads these records by Source to find where the next merge starts.
        /// </summary>
        public static void MergeSnapshot(ObjectBroker broker, IElementProvider snapshot, ElementVersion startVersion, string description, ConfigMergeInfo baseLine)
        {
            MergeTool.MergeSnapshot(broker, snapshot, startVersion, (ElementVersion)int.MaxValue, new Type[] { typeof(ConfigLabel), typeof(ConfigMergeInfo), typeof(CurrentConfigVersion), typeof(ActivationState), typeof(RMonRuntimeDeviceConfig), typeof(FeatureSupportPackage) });
            broker.Add(new ConfigMergeInfo(description, snapshot.LatestVersion, snapshot.Ident, baseLine));
        }

        /// <summary>
        /// Copies the whole snapshot except the same bookkeeping types that MergeSnapshot excludes,
        /// then repairs favorites links. OverwriteSnapshot calls it with a null baseLine after the
        /// target's own bookkeeping objects were dropped.
        /// </summary>
        private static void CopySnapshot(ObjectBroker broker, IElementProvider snapshot, string description, ConfigMergeInfo baseLine)
        {
            MergeTool.CopySnapshot(broker, snapshot, new Type[] { 
                typeof(ConfigLabel), 
                typeof(ConfigMergeInfo), 
                typeof(CurrentConfigVersion), 
                typeof(ActivationState), 
                typeof(RMonRuntimeDeviceConfig),
                typeof(FeatureSupportPackage)
            });
            foreach (FavoritesTreeNode favNode in broker[typeof(FavoritesTreeNode)])
            {
                if (favNode.LinkedObject != null)
                {
                    var linkedDataObject = favNode.LinkedObject as DataObject;
                    // The expected id is built from the linked object's own object id and its
                    // ServerId. Nodes whose stored LinkedInstanceId already equals it, or whose
                    // link is not a DataObject, are left untouched.
                    if ((linkedDataObject != null) && (favNode.LinkedInstanceId != new InstanceId(DataObject.GetObjectId(linkedDataObject), linkedDataObject.ServerId)))
                    {
                        //touch object id to create a new instance id
                        favNode.LinkedObject = favNode.LinkedObject;
                    }
                }
            }
            // Records the copy the same way a merge is recorded, so later IsOverwriteRequired and
            // IsDeltaLeftForMerge calls see this snapshot's Ident as a source.
            broker.Add(new ConfigMergeInfo(description, snapshot.LatestVersion, snapshot.Ident, baseLine));
        }

        /// <summary>
        /// Replaces the broker's configuration with the snapshot while holding the lock on the
        /// transaction's element provider. Any failure is logged, the store is rolled back to
        /// fallbackVersion and the original exception is rethrown. The provider is invalidated
        /// whether the copy succeeds or fails.
        /// </summary>
        public static void OverwriteSnapshot(ObjectBroker broker, IElementProvider snapshot, ElementVersion fallbackVersion, string description)
        {
            lock (broker.Transaction.ElementProvider)
            {
                try
                {
                    // DropLatest removes user profiles and the bookkeeping objects through its own
                    // provider, so the broker's transaction is invalidated before the copy runs
                    // against the changed store.
                    DropLatest();
                    broker.Transaction.Invalidate();
                    CopySnapshot(broker, snapshot, description, null);
                }
                catch (Exception)
                {
                    logger.Error(@"import configuration failed!");
                    // Rollback finishes before the rethrow, so the caller sees the exception only
                    // after the store is back at fallbackVersion; if Rollback itself throws, its
                    // exception replaces the original one.
                    Rollback(broker, fallbackVersion);
                    throw;
                }
                finally
                {
                    broker.Transaction.ElementProvider.Invalidate();
                }
            }
        }

        /// <summary>
        /// Locks a fresh provider and then the broker's SyncRoot, rolls back the open transaction,
        /// restores version and begins a new transaction. The upgrade check runs before
        /// InstallPackages so it reflects the restored data, and a migration label is added only
        /// when that check said so. ObjectRepositoryAccess is invalidated both after the restore
        /// and after persisting.
        /// </summary>
        public static void Rollback(ObjectBroker broker, ElementVersion version)
        {
            using ( IElementProvider elementProvider = ObjectRepositoryAccess.CreateElementProvider())
            {
                elementProvider.Lock();
                lock (broker.SyncRoot)
                {
                    broker.Transaction.Rollback();
                    elementProvider.RestoreVersion(version);
                    broker.Transaction.Begin();
                    ObjectRepositoryAccess.Invalidate();
                    bool update = SchemaTool.IsUpgradeRequired(broker);
                    ObjectRepositoryAccess.InstallPackages(broker);
                    if (update)
                    {
                        LabelMigratedVersion(broker);
                    }
                    broker.Transaction.Persist();
                    ObjectRepositoryAccess.Invalidate();
                }
            }
        }

        /// <summary>
        /// Deletes every object of the listed types under the provider's lock and then invalidates
        /// ObjectRepositoryAccess; the provider is disposed on exit.
        /// </summary>
        private static void DropLatest()
        {
            using(IElementProvider elementProvider = ObjectRepositoryAccess.CreateElementProvider())
            {
                elementProvider.Lock();
                MergeTool.RemoveAllObjects(elementProvider, new Type[] { typeof(UserProfileDataObject), typeof(ActivationState), typeof(ConfigLabel), typeof(ConfigMergeInfo), typeof(CurrentConfigVersion) });
                ObjectRepositoryAccess.Invalidate();
            }
        }

        /// <summary>
        /// Returns false only when a ConfigMergeInfo already links this baseLine to the snapshot's
        /// Ident, meaning that pair was merged or copied before. Every other case asks for an
        /// overwrite, including a store with no merge records at all.
        /// </summary>
        public static bool IsOverwriteRequired(ObjectBroker broker, IElementProvider snapshot, ConfigMergeInfo baseLine)
        {
            if (broker[typeof(ConfigMergeInfo)].Filter("BaseLine, Source", baseLine, snapshot.Ident).Exists())
                return false;
            else
                return true;
        }

        /// <summary>
        /// Collects every element changed after rollbackVersion and returns true as soon as one
        /// belongs to an owner the broker cannot find or to an owner that is not a
        /// UserProfileDataObject. When only user profiles changed, or nothing changed, the result
        /// is false.
        /// </summary>
        public static bool IsRollbackRequired(ObjectBroker broker, ElementVersion rollbackVersion)
        {
            IElement[] deltaElements = null;
            using (IElementProvider elementProvider = ObjectRepositoryAccess.CreateElementProvider())
            {
                deltaElements = MergeTool.GetDeltaElements(elementProvider, rollbackVersion, (ElementVersion)int.MaxValue);
            }
            foreach (IElement iElement in deltaElements)
            {
                object deltaElementOwner = broker.GetObjectById(iElement.OwnerId);
                if (deltaElementOwner == null || !(deltaElementOwner is UserProfileDataObject))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps the merge record for this snapshot's Ident with the highest LatestVersion and
        /// takes the first entry of its object history as rollbackVersion. Example: records with
        /// LatestVersion 5 and 9 give snapshotStartVersion 9; the method then returns true for a
        /// snapshot whose LatestVersion is 9 and false for one at 12.
        /// </summary>
        public static bool IsDeltaLeftForMerge(ObjectBroker broker, IElementProvider snapshot, out ElementVersion snapshotStartVersion, out ElementVersion rollbackVersion)
        {
            rollbackVersion = ElementVersion.Invalid;
            snapshotStartVersion = ElementVersion.Invalid;
            foreach (ConfigMergeInfo info in broker[typeof(ConfigMergeInfo)].Filter("Source", snapshot.Ident))
            {
                if (info.LatestVersion > snapshotStartVersion)
                {
                    snapshotStartVersion = info.LatestVersion;
                    rollbackVersion = broker.GetObjectHistory(info)[0];
                }
            }
            return snapshotStartVersion >= snapshot.LatestVersion;
        }


        /// <summary>
        /// Opens the snapshot with the package upgrade enabled, no progress reporting and a default
        /// Guid.
        /// </summary>
        public static Database OpenSnapshot(string connectionString)
        {
            return OpenSnapshot(connectionString, true, null, new Guid());
        }
        /// <summary>
        /// Optionally runs the external package upgrade first, then opens the file store and
        /// installs the schema in a committed transaction. On success the caller owns the returned
        /// Database and must dispose it. On any failure the Database is disposed here and the
        /// exception rethrown.
        /// </summary>
        public static Database OpenSnapshot(string connectionString, bool performConfigUpgrade, Action<int> progressCallback, System.Guid newStorageGuid)
        {
            if (performConfigUpgrade)
            {
                UpgradePackages(connectionString, progressCallback);
            }
            IElementStorage fileStorage = new FileStorage();
            var migrationDB = new Database(fileStorage);
            try
            {
                migrationDB.StorageManager.Open(connectionString, newStorageGuid);
                var broker = new ObjectBroker(migrationDB);
                using (broker.Transaction.Begin())
                {
                    SchemaTool.InstallSchema(broker);
                    broker.Transaction.Commit();
                }
                logger.Info(@"MIGRATION: migrating snapshot '" + connectionString + @"' succeded!");
            }
            catch (Exception)
            {
                migrationDB.Dispose();
                throw;
            }
            return migrationDB;
        }

        public static void GetProductVersion(IObjectBroker broker, out int version0, out int version1, out int version2, out int build)
        {
            version0 = 0;
            version1 = 0;
            version2 = 0;
            build = 0;
            ConfigLabel configLabel = broker[typeof(ConfigLabel)].GetFirst<ConfigLabel>();
            if ((configLabel != null) && (configLabel.ProductVersion != null))
            {
                string[] ver = configLabel.ProductVersion.Split('.');
                version0 = Int32.Parse(ver[0]);
                version1 = Int32.Parse(ver[1]);
                version2 = Int32.Parse(ver[2]);
                build = Int32.Parse(ver[3]);
            }
        }

        /// <summary>
        /// Opens the store only to ask SchemaTool whether an upgrade is needed. The storage manager
        /// is closed even when opening the store or the check throws.
        /// </summary>
        public static bool IsUpgradeRequired(string connectionString)
        {
            IElementStorage fileStorage = new FileStorage();
            Database migrationDB = new Database(fileStorage);
            bool upgradeRequired = false;
            try
            {
                migrationDB.StorageManager.Open(connectionString);
                var migrationBroker = new ObjectBroker(migrationDB);
                using (migrationBroker.Transaction.Begin())                
                {
                    upgradeRequired = SchemaTool.IsUpgradeRequired(migrationBroker);
                }
            }
            finally
            {
                migrationDB.StorageManager.Close();
            }

            return upgradeRequired;
        }

        /// <summary>
        /// Generic upgrade method - make sure all packages are up-to-date
        /// </summary>
        /// <param name="connectionString"></param>
        public static void UpgradePackages(string connectionString)
        {
            UpgradePackages(connectionString, null);
        }

        /// <summary>
        /// Generic upgrade method - make sure all packages are up-to-date
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="progressCallback"></param>
        public static void UpgradePackages(string connectionString, Action<int> progressCallback)
        {
            UpgradePackages(connectionString, progressCallback, null);
        }

        /// <summary>
        /// Generic upgrade method - make sure all packages are up-to-date
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="progressCallback"></param>
        /// <param name="externalFileEncryption">This parameter using for check config upgrade possibility</param>
        public static void UpgradePackages(string connectionString, Action<int> progressCallback, IBlockEncryption externalFileEncryption)
        {
            // ConfigUpgrade is looked up one level above the folder of this assembly. Without that
            // folder the method returns without upgrading anything.
            string curDir = Path.GetDirectoryName(typeof(MigrationHelper).Assembly.Location) + @"\";
            // Skip config upgrade if run by host, changing the dir then causes it to crash
            if (!Directory.Exists(curDir + @"..\ConfigUpgrade\"))
            {
                logger.WarnFormat(@"ConfigUpgrade directory not found");
                return;
            }

            // The store is opened read-only just to get the product version recorded in its
            // ConfigLabel. The storage manager is closed before any migrator process starts.
            IElementStorage fileStorage = new FileStorage(FileStorageAccessEnum.Read, externalFileEncryption);
            StorageManager migrationStorageManager = new StorageManager(fileStorage);
            UpgradeVersion repositoryVersion = null;
            try
            {
                migrationStorageManager.Open(connectionString);
                var broker = new ObjectBroker(migrationStorageManager);
                using (broker.Transaction.Begin())
                {
                    SchemaTool.IsUpgradeRequired(broker);
                    // get version information to determine which packages need to be installed
                    int version0, version1, version2, build;
                    GetProductVersion(broker, out version0, out version1, out version2, out build);
                    repositoryVersion = new UpgradeVersion(version0, version1, version2, build);
                }
            }
            finally
            {
                migrationStorageManager.Close();
            }

            // find directories and perform upgrade
            var directories = new List<string>(Directory.GetDirectories(curDir + @"..\ConfigUpgrade\", "Packages_*"));
            // Sorting the Packages_* folder paths as strings sets the order in which the migrator
            // steps run.
            directories.Sort();

            List<string> configUpgradeResources = new List<string>();

            //Find the resources which are higher versions than current configuration
            foreach (string directory in directories)
            {
                try
                {
                    // UpgradeVersion.CompareTo decides for each folder: folders where it returns
                    // zero or more are run. Folders it rejects with InvalidOperationException are
                    // skipped without a log entry.
                    if (repositoryVersion.CompareTo(directory) >= 0)
                    {
                        configUpgradeResources.Add(directory);                        
                    }
                }
                catch (InvalidOperationException)
                {
                   
                }
            }


            // encrypted files cannot be migrated
            if (configUpgradeResources.Count > 0 && externalFileEncryption != null)
            {
                // The method throws here only when at least one step is pending and an external
                // encryption was given; the message names the last selected folder. An encrypted
                // store with no pending step passes through untouched.
                throw new RepositoryException($"Migration of encrypted files is not supported by ObjectRepository Migrator. Last package is: {configUpgradeResources.Last()}");
            }

            // Progress has one step for the version check plus one per folder. For example, three
            // folders give four steps, and the first step is reported right away.
            ProgressHelper progress = new ProgressHelper(configUpgradeResources.Count + 1, progressCallback);

            progress.Proceed();
            string currentDir = Directory.GetCurrentDirectory();

            foreach (string directory in configUpgradeResources)
            {
                logger.Info($"MIGRATION: upgrading packages: {directory}");
                // The working directory is switched for each step and restored in finally, so a
                // failing step does not leave the process in the package folder.
                Directory.SetCurrentDirectory(directory);

                try
                {
                    // Each step runs that folder's migrator with DataPackagesPlugIns.xml and the
                    // quoted connection string, without a window, and captures its output for the
                    // log.
                    ProcessStartInfo migratorStartInfo = new ProcessStartInfo
                    {
                        FileName = Path.Combine(directory, "ObjectRepository.Migrator.exe"),
                        Arguments = "DataPackagesPlugIns.xml " + QuoteArgument(connectionString),                        
                        WorkingDirectory = directory,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        CreateNoWindow = true
                    };
                    Process migratorProcess = Process.Start(migratorStartInfo);
                    // Output is read to the end before WaitForExit, because waiting first could
                    // block if the child process fills the redirected output buffer.
                    string output = migratorProcess.StandardOutput.ReadToEnd();
                    migratorProcess.WaitForExit();
                    // Only negative exit codes count as failure; zero and positive codes let the
                    // next step run.
                    if (migratorProcess.ExitCode < 0)
                    {
                        var description = "MIGRATION: failed for step: " + directory + " with exit code: " + migratorProcess.ExitCode.ToString() + "\r\nprocess output:\r\n" + output;
                        logger.Error(description);
                        throw new RepositoryException(description);
                    }
                }
                catch (RepositoryException)
                {
                    // pass through - this is our exception, so don't wrap
                    throw;
                }
                catch (Exception e)
                {
                    // Other failures, such as a missing migrator executable, are logged and
                    // wrapped with the step's folder so the caller can see which package failed.
                    logger.Error(@"MIGRATION: failed for step: " + directory);
                    logger.Error(e.Message);
                    throw new RepositoryException(@"migration failed for step: " + directory + @" with message: " + e.Message, e);
                }
                finally
                {
                    Directory.SetCurrentDirectory(currentDir);
                }
                progress.Proceed();
            }
        }

        /// <summary>
        /// Quotes a value as a single command line argument.
        /// </summary>
        private static string QuoteArgument(string argument)
        {
            // A null value still produces an argument: an empty pair of quotes.
            if (argument == null)
                return "\"\"";

            var builder = new StringBuilder("\"");
            int backslashes = 0;
            // Backslashes are counted rather than copied, because their meaning depends on the
            // next character. Before a quote each backslash is doubled and one more escapes the
            // quote, so a\"b becomes a\\\"b. Before any other character they stay as they are.
            foreach (char c in argument)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    builder.Append('\\', backslashes * 2 + 1);
                    builder.Append('"');
                }
                else
                {
                    builder.Append('\\', backslashes);
                    builder.Append(c);
                }
                backslashes = 0;
            }
            // Trailing backslashes are doubled because the closing quote follows them, so C:\data\
            // becomes "C:\data\\".
            builder.Append('\\', backslashes * 2);
            builder.Append('"');
            return builder.ToString();
        }


        /// <summary>
        /// Same as the three-argument overload with no additional block encryption.
        /// </summary>
        public static void UpgradeSchema(string connectionString, bool preserveActivationId)
        {
            UpgradeSchema(connectionString, preserveActivationId, null);
        }

        /// <summary>
        /// Package steps run first as external processes. A broker then opened on the same store
        /// applies the schema upgrade and points CurrentConfigVersion at the latest label, and the
        /// broker is disposed afterwards.
        /// </summary>
        public static void UpgradeSchema(string connectionString, bool preserveActivationId, IBlockEncryption additionalEncryption)
        {
            // Upgrade packages first
            UpgradePackages(connectionString, null, additionalEncryption);

            // Do schema upgrade after packages upgrade
            using (var migrationBroker = CreateMigrationBroker(connectionString, additionalEncryption))
            {
                UpgradeSchema(migrationBroker);
                SetCurrentConfig(migrationBroker, preserveActivationId);
            }
        }

        /// <summary>
        /// Opens the file store with the given encryption and returns a broker over it; the caller
        /// disposes the broker.
        /// </summary>
        private static ObjectBroker CreateMigrationBroker(string connectionString, IBlockEncryption externalFileEncryption)
        {
            IElementStorage fileStorage = new FileStorage(FileStorageAccessEnum.Read, externalFileEncryption);
            StorageManager migrationStorageManager = new StorageManager(fileStorage);
            migrationStorageManager.Open(connectionString);
            return new ObjectBroker(migrationStorageManager);
        }

        /// <summary>
        /// Commits the schema upgrade in one transaction and relabels the config only when
        /// SchemaTool reports a change.
        /// </summary>
        private static void UpgradeSchema(ObjectBroker migrationBroker)
        {
            using (migrationBroker.Transaction.Begin())
            {
                if (SchemaTool.UpgradeSchema(migrationBroker))
                {
                    LabelUpgradedVersion(migrationBroker);
                }
                migrationBroker.Transaction.Commit();
            }
        }

        /// <summary>
        /// The first ConfigLabel's baseline is resolved again by object id inside this broker; the
        /// result is null if no ConfigMergeInfo with that id is found. The label is then set to
        /// user SYSTEM with the text local migration.
        /// </summary>
        private static void LabelUpgradedVersion(ObjectBroker migrationBroker)
        {
            var baseLine = ((ConfigLabel)migrationBroker[typeof(ConfigLabel)].GetFirst()).BaseLine;
            baseLine = migrationBroker.GetObjectById(DataObject.GetObjectId(baseLine)) as ConfigMergeInfo;
            var configLabel = (ConfigLabel)migrationBroker[typeof(ConfigLabel)].GetFirst();
            configLabel.Set("SYSTEM", "local migration", baseLine);
        }

        /// <summary>
        /// The latest label version is read first because GetLatestConfigLabel opens and closes its
        /// own transaction. The pointer change then commits in a second transaction, and
        /// preserveActivationId decides whether the activation id is kept.
        /// </summary>
        private static void SetCurrentConfig(ObjectBroker migrationBroker, bool preserveActivationId)
        {
            ElementVersion latestConfigVersion = GetLatestConfigLabel(migrationBroker).Version;
            using (migrationBroker.Transaction.Begin())
            {
                var currentConfigVersion = migrationBroker[typeof(CurrentConfigVersion)].GetFirst<CurrentConfigVersion>();
                currentConfigVersion.SetPreserveActivationId("SYSTEM", latestConfigVersion, preserveActivationId);
                migrationBroker.Transaction.Commit();
            }
        }

        /// <summary>
        /// Takes the last entry of the first label's object history as the version and returns a
        /// ConfigLabel built for that version, or null when the store has no label.
        /// </summary>
        private static ConfigLabel GetLatestConfigLabel(ObjectBroker broker)
        {
            using (broker.Transaction.Begin())
            {
                var lastestConfigLabel = (ConfigLabel)broker[typeof(ConfigLabel)].GetFirst();
                if (lastestConfigLabel == null)
                    return null;

                var versions = broker.GetObjectHistory(lastestConfigLabel);
                return new ConfigLabel(lastestConfigLabel, versions[versions.Length - 1]);
            }
        }
    }
}
