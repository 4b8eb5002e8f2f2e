/*
 * Writes the source repository's configuration into a standalone snapshot database file,
 * optionally together with per-user preference files, and optionally packs both into a zip
 * archive. Export creates a fresh snapshot at the destination path, prunes orphaned objects from
 * the source's Latest state, and copies the chosen version across. It then stamps version
 * metadata, config version and labels into the snapshot, and records a merge info entry and a
 * label back in the source. ExportWithUserData runs Export, reads the user profile IDs back out of
 * the written file and fetches each user's preference data. ExportWithUserDataAndZip builds both
 * in a temporary directory beside the archive, zips that directory and always removes it
 * afterwards, reporting percent progress through nested sub-range delegates.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.Communication.UserPreferencesClient;
using Ixdalin.Vms.Shared.UserService;
using Ionic.Zip;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Tools;
using ObjectRepository.Types;
using ObjectRepositoryObjectBroker = ObjectRepository.ObjectBroker;

namespace ObjectRepository.Vms.ImportExport
{
    public class ConfigExporter
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Repository that is both read from and written to: Export prunes, labels and commits on
        /// it as well as copying from it.
        /// </summary>
        private readonly IObjectRepositoryAccess _sourceRepository;
        /// <summary>
        /// Supplies the per-user preference bytes fetched by DownloadAndSaveUserData, keyed by the
        /// profile ID as a string.
        /// </summary>
        private readonly IUserPreferenceAccessor _userPreferenceAccessor;

        /// <summary>
        /// Subdirectory of the temporary export directory that holds the user data files, so they
        /// end up as a folder inside the zip.
        /// </summary>
        private const string UserDataDirectoryName = "UserData";

        /// <summary>
        /// Name of the snapshot file inside the temporary directory; OnZipSaveProgress reports only
        /// for the zip entry with exactly this name, and ConfigImporter accepts such an entry only
        /// at the archive root.
        /// </summary>
        private const string ElementsFileName = "Export.gartevo";

        /// <summary>
        /// User name recorded on the ActivationState update that follows a successful removal of
        /// orphaned objects.
        /// </summary>
        public const string ActivationStateUpdateUser = "SYSTEM";

        public ConfigExporter(IObjectRepositoryAccess sourceRepository, IUserPreferenceAccessor userPreferenceAccessor)
        {
            _sourceRepository = sourceRepository;
            _userPreferenceAccessor = userPreferenceAccessor;
        }

        /// <summary>
        /// Exports the Latest version with no progress reporting and without carrying over the
        /// source repository identifier.
        /// </summary>
        public void Export(string destinationFileName, string displayedFileName, string currentUserName)
            => Export(destinationFileName, displayedFileName, currentUserName, progressHandler: null, version: ElementVersion.Latest, keepSourceRepositoryIdentifier: false);

        /// <summary>
        /// Any existing destination file is deleted first, so the snapshot is always built from
        /// scratch. RepositoryExceptions from opening or filling the snapshot are logged and
        /// rethrown as ConfigExportException; other exception types propagate unchanged. Progress
        /// runs 0–10 while opening, jumps to 20 after pruning, covers 20–98 while copying and ends
        /// at 100.
        /// </summary>
        public void Export(string destinationFileName, string displayedFileName, string currentUserName, Action<int> progressHandler, ElementVersion version, bool keepSourceRepositoryIdentifier)
        {
            var progressHelper = new ProgressHelper(100, progressHandler); // progress in percent

            {
                var destinationFile = new FileInfo(destinationFileName);
                if (destinationFile.Exists)
                {
                    File.Delete(destinationFileName);
                }
            }

            Database destinationDatabase;
            // Stays the default Guid unless the source identifier is requested, and is handed to
            // OpenSnapshot as it is.
            var keepIdentifier = new Guid();
            if (keepSourceRepositoryIdentifier)
            {
                using (var elementProvider = _sourceRepository.CreateElementProvider())
                {

                    // The provider's Ident must parse as a Guid; Guid.Parse throws FormatException
                    // otherwise, and that is not caught here.
                    keepIdentifier = Guid.Parse(elementProvider.Ident);
                }
            }

            try
            {
                destinationDatabase = MigrationHelper.OpenSnapshot(destinationFileName, false, progressHelper.GetSubRangeDelegate(0, 10), keepIdentifier);
            }
            catch (RepositoryException re)
            {
                Logger.WarnFormat("Error opening snapshot: {0}", re.Message);
                throw new ConfigExportException("Error opening snapshot", re);
            }

            try
            {
                // Pruning happens only when exporting Latest; the && short-circuit skips
                // RemoveOrphanedObjects for any other version. When at least one object was
                // removed, ActivationState is updated as SYSTEM and the whole source repository is
                // committed, so the snapshot is copied from the pruned state.
                if (version == ElementVersion.Latest && RemoveOrphanedObjects(_sourceRepository.Latest))
                {
                    _sourceRepository.Latest[typeof(ActivationState)].GetFirst<ActivationState>().Update(ActivationStateUpdateUser, false);
                    _sourceRepository.Commit();
                }

                progressHelper.SetValue(20);

                using (var sourceProvider = _sourceRepository.CreateElementProvider())
                using (var destinationProvider = destinationDatabase.CreateElementProvider())
                {
                    // Copies the requested version into the empty snapshot while skipping the
                    // version metadata types; those are installed fresh below, against the
                    // snapshot's own latest version.
                    MergeTool.CreateSnapshot(sourceProvider, destinationProvider, version, false, ignoreTypes: CorePackage.VersionMetadataTypes,
                        progress: progressHelper.GetSubRangeDelegate(20, 98));

                    var destinationBroker = new ObjectRepositoryObjectBroker(destinationProvider);
                    using (destinationBroker.Transaction.Begin())
                    {
                        CorePackage.InstallVersionMetadata(destinationBroker, destinationProvider.LatestVersion);

                        var configVersion = destinationBroker[typeof(CurrentConfigVersion)].GetFirst<CurrentConfigVersion>();
                        configVersion.User = currentUserName;
                        // The recorded config version is one past the snapshot's latest version,
                        // e.g. a latest version of 4 is stored as 5; the int cast is needed
                        // because ElementVersion is an enum.
                        configVersion.Version = (ElementVersion)((int)destinationProvider.LatestVersion + 1);

                        destinationBroker[typeof(ConfigLabel)].GetFirst<ConfigLabel>().User = configVersion.User;

                        destinationBroker.Transaction.Commit();
                    }

                    // A second transaction reads back the CurrentConfigVersion committed above and
                    // labels the snapshot with its Machine value via the
                    // SnapshotExportInitialLabel format.
                    using (destinationBroker.Transaction.Begin())
                    {
                        var configVersion = destinationBroker[typeof(CurrentConfigVersion)].GetFirst<CurrentConfigVersion>();
                        destinationBroker[typeof(ConfigLabel)].GetFirst<ConfigLabel>().Label = string.Format(Resources.SnapshotExportInitialLabel, configVersion.Machine);

                        destinationBroker.Transaction.Commit();
                    }

                    using (var sourceBroker = new ObjectRepositoryObjectBroker(sourceProvider))
                    {
                        using (sourceBroker.Transaction.Begin())
                        {
                            // link our config snapshot to the original config
                            var mergeInfo = sourceBroker[typeof(ConfigLabel)].GetFirst<ConfigLabel>().BaseLine;
                            // Records on the source, under the name "Offsite", the snapshot's
                            // latest version and Ident together with the source's current
                            // ConfigLabel baseline.
                            sourceBroker.Add(new ConfigMergeInfo("Offsite", destinationProvider.LatestVersion, destinationProvider.Ident, mergeInfo));

                            // create a label for config management
                            string label = (Resources.SnapshotCreated + " '" + displayedFileName + "'");
                            // The label text starts with Resources.SnapshotCreated, which is the
                            // prefix IsExportLabel tests for.
                            _sourceRepository.LabelConfig(sourceBroker, currentUserName, label, _sourceRepository.GetCurrentBaseLine(sourceBroker));

                            sourceBroker.Transaction.Commit();
                        }
                    }
                }

                // Runs only on the success path, after both element providers have been disposed.
                destinationDatabase.StorageManager.Close();
            }
            catch (RepositoryException re)
            {
                Logger.WarnFormat("Error creating snapshot: {0}", re.Message);
                throw new ConfigExportException("Error creating snapshot", re);
            }

            // discard uncommitted changes on the Latest broker
            _sourceRepository.Latest.Transaction.Invalidate();

            progressHelper.SetValue(100);
        }

        /// <summary>
        /// The snapshot keeps the source repository identifier here. Profile IDs are read back from
        /// the written file, so only users present in the exported version get a user data file.
        /// Export receives 0–95 of this method's range; the download loop reports nothing until the
        /// final 100.
        /// </summary>
        public void ExportWithUserData(string destinationFileName, string userDataDirectory, string displayedFileName, string currentUserName, Action<int> progressHandler, ElementVersion version)
        {
            var progressHelper = new ProgressHelper(100, progressHandler); // progress in percent

            Export(destinationFileName, displayedFileName, currentUserName, progressHelper.GetSubRangeDelegate(0, 95), version, true);

            // GetUserProfileIds is a lazy iterator: the snapshot file is opened when the foreach
            // starts and closed when it ends, after Export has already closed its own storage
            // manager.
            var userProfileIds = GetUserProfileIds(destinationFileName);

            foreach (var userProfileId in userProfileIds)
            {
                var fileName = UserPreferencesHelper.GetUserDataFileName(userDataDirectory, userProfileId.ToString());
                // A failed download or write is logged and skipped, so one user's missing data
                // does not abort the export.
                DownloadAndSaveUserData(userProfileId, fileName);
            }
            progressHelper.SetValue(100);
        }

        /// <summary>
        /// An existing archive is deleted only when overwrite is true, otherwise a
        /// ConfigExportException is thrown. Work happens in a new Guid-named directory next to the
        /// archive, holding the snapshot file and the user data folder. ExportWithUserData gets
        /// progress 0–90 and zipping gets 90–100, and the finally block removes the temporary
        /// directory recursively whether or not the export succeeded.
        /// </summary>
        public void ExportWithUserDataAndZip(string destinationArchiveFileName, string displayedFileName, string currentUserName, Action<int> progressHandler, ElementVersion version, bool overwrite)
        {
            var progressHelper = new ProgressHelper(100, progressHandler); // progress in percent
            string temporaryExportDestinationPath = null;
            try
            {
                // Overwrite dest file if allowed.
                try
                {
                    var destinationFile = new FileInfo(destinationArchiveFileName);

                    if (destinationFile.Exists)
                    {
                        if (overwrite)
                        {
                            File.Delete(destinationArchiveFileName);
                        }
                        else
                        {
                            throw new ConfigExportException("Destination file exists and cannot be overwritten");
                        }
                    }
                }
                catch (ConfigExportException)
                {
                    // Rethrows the "file exists" exception as is, so the general catch below does
                    // not wrap it a second time.
                    throw;
                }
                catch (Exception e)
                {
                    Logger.WarnFormat("Error overwritting destination file {0}\n{1}", destinationArchiveFileName, e.Message);
                    throw new ConfigExportException("Error overwritting destination file", e);
                }

                // Create temporary directories for export.
                string exportElementsPath;
                string exportUserDataPath;
                try
                {
                    // Path.GetDirectoryName returns null for a root path; the empty-string
                    // fallback then makes Path.Combine yield a path relative to the current
                    // directory.
                    temporaryExportDestinationPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(destinationArchiveFileName)) ?? string.Empty, Guid.NewGuid().ToString());
                    exportUserDataPath = Path.Combine(temporaryExportDestinationPath, UserDataDirectoryName);
                    Directory.CreateDirectory(temporaryExportDestinationPath);
                    Directory.CreateDirectory(exportUserDataPath);
                }
                catch (Exception e)
                {
                    Logger.WarnFormat("Error creating temporary directory for {0}\n{1}", destinationArchiveFileName, e.Message);
                    throw new ConfigExportException("Error creating temporary directory", e);
                }

                // Export.
                exportElementsPath = Path.Combine(temporaryExportDestinationPath, ElementsFileName);
                // ExportWithUserData passes 0–95 of this 0–90 share on to Export, so the progress
                // sub-ranges nest.
                ExportWithUserData(exportElementsPath, exportUserDataPath, displayedFileName, currentUserName, progressHelper.GetSubRangeDelegate(0, 90), version);
                CreateZip(destinationArchiveFileName, temporaryExportDestinationPath, progressHelper.GetSubRangeDelegate(90, 100));
            }
            finally
            {
                // Still null when the overwrite check failed, in which case there is nothing to
                // delete.
                if (temporaryExportDestinationPath != null && Directory.Exists(temporaryExportDestinationPath))
                {
                    Directory.Delete(temporaryExportDestinationPath, true);
                }
            }
        }

        /// <summary>
        /// Calls broker.RemoveOrphanedObjects for every type derived from the three data object
        /// base types inside one transaction. It commits only when at least one object was removed;
        /// otherwise the transaction ends without a commit. The count and the elapsed time are
        /// logged, and the result tells the caller whether anything was removed.
        /// </summary>
        private static bool RemoveOrphanedObjects(ObjectRepositoryObjectBroker broker)
        {
            var numberOfDeletedObjects = 0;
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            IList<Type> dataObjectsTypeList = CreateDataObjectsTypeList(new[] { typeof(DataObject), typeof(CoreDataObject), typeof(CoreDataItem) });
            using (broker.Transaction.Begin())
            {
                foreach (Type dataObjectType in dataObjectsTypeList)
                {
                    numberOfDeletedObjects += broker.RemoveOrphanedObjects(dataObjectType);
                }

                if (numberOfDeletedObjects > 0)
                {
                    broker.Transaction.Commit();
                }
            }
            Logger.InfoFormat("removed {0} orphaned objects in {1} ms", numberOfDeletedObjects, stopwatch.ElapsedMilliseconds);

            return numberOfDeletedObjects > 0;
        }

        /// <summary>
        /// Collects the types that InheritanceGraph.Children reports for each base type, leaving
        /// out any type that is itself in the base list; the base types are therefore never
        /// returned.
        /// </summary>
        private static IList<Type> CreateDataObjectsTypeList(Type[] baseTypes)
        {
            var derivedTypes = new HashSet<Type>(baseTypes);
            var subDataObjectsTypes = new List<Type>();

            foreach (var type in baseTypes)
            {
                foreach (Type derivedType in TypeSystem.TypeManager.InheritanceGraph.Children(type))
                {
                    if (!derivedTypes.Contains(derivedType))
                    {
                        subDataObjectsTypes.Add(derivedType);
                    }
                }
            }

            return subDataObjectsTypes;
        }

        /// <summary>
        /// Because this is an iterator, nothing is opened until the caller enumerates. The storage
        /// manager, broker and read transaction stay open for the whole enumeration and are
        /// disposed when it finishes or is abandoned.
        /// </summary>
        private static IEnumerable<Guid> GetUserProfileIds(string elementsFileName)
        {
            using (var storageMgr = new StorageManager(new FileStorage()))
            {
                storageMgr.Open(elementsFileName);

                using (var snapshotBroker = new ObjectRepositoryObjectBroker(storageMgr))
                {
                    using (snapshotBroker.Transaction.Begin())
                    {
                        foreach (UserProfileDataObject element in snapshotBroker[typeof(UserProfileDataObject)])
                        {
                            yield return element.Id;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// FileMode.Create replaces any file already at the path. Every exception is logged at warn
        /// level and swallowed, including the NullReferenceException that a null byte array from
        /// GetFile would cause at Length.
        /// </summary>
        private void DownloadAndSaveUserData(Guid userProfileId, string path)
        {
            try
            {
                // Write the response to the output stream.            
                var bytesReceived = _userPreferenceAccessor.GetFile(userProfileId.ToString());
                using (var fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    fileStream.Write(bytesReceived, 0, bytesReceived.Length);
                }
            }
            catch (Exception exception)
            {
                if (Logger.IsWarnEnabled)
                {
                    Logger.WarnFormat("Error while downloading/saving UserProfileData for ID: {0}, Path: {1}\n{2}", userProfileId, path, exception.Message);
                }
            }
        }

        /// <summary>
        /// Adds the entire temporary directory, user data folder included, to a new archive. Any
        /// failure is logged and rethrown as ConfigExportException.
        /// </summary>
        private static void CreateZip(string destinationArchiveFileName, string sourcePath, Action<int> progressHandler)
        {
            try
            {
                using (var destinationZip = new ZipFile())
                {
                    destinationZip.ParallelDeflateThreshold = -1; // ParallelDeflate will not be used, so SaveProgress.BytesTransferred will increase steadily.
                    destinationZip.SaveProgress += delegate (object sender, SaveProgressEventArgs args) { OnZipSaveProgress(args, progressHandler); };
                    destinationZip.AddDirectory(sourcePath);
                    destinationZip.Save(destinationArchiveFileName);
                }
            }
            catch (Exception e)
            {
                Logger.WarnFormat("Error creating zip archive\n{0}", e.Message);
                throw new ConfigExportException("Error creating zip archive", e);
            }
        }

        private static void OnZipSaveProgress(SaveProgressEventArgs e, Action<int> progressHandler)
        {
            if ((e.EventType == ZipProgressEventType.Saving_EntryBytesRead)
                && ElementsFileName.Equals(e.CurrentEntry.FileName))
            {
                // Multiplying before dividing keeps integer precision, e.g. 300 of 1200 bytes
                // gives 30000 / 1200 = 25; the caller's sub-range delegate maps this 0–100 value
                // into its own share.
                progressHandler((int)(e.BytesTransferred * 100 / e.TotalBytesToTransfer));
            }
        }

        /// <summary>
        /// A null label yields false; otherwise the label must start with Resources.SnapshotCreated
        /// under culture-sensitive comparison, matching the labels Export writes.
        /// </summary>
        public static bool IsExportLabel(ConfigLabel label)
        {
            return (label != null && label.Label.StartsWith(Resources.SnapshotCreated, StringComparison.CurrentCulture));
        }
    }

    /// <summary>
    /// Thrown for every failure the exporter detects or wraps, with the cause kept as
    /// InnerException; the protected constructor provides the serialization support that
    /// [Serializable] relies on.
    /// </summary>
    [Serializable]
    public class ConfigExportException : Exception
    {
        public ConfigExportException()
        {
        }

        public ConfigExportException(string text)
            : base(text)
        {
        }

        public ConfigExportException(string text, Exception innerException)
            : base(text, innerException)
        {
        }

        protected ConfigExportException(System.Runtime.Serialization.SerializationInfo info,
                                        System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
