/*
 * Imports a snapshot file, or a zip holding one, into the destination repository by replacing its
 * objects, with the UI left to subclasses through abstract hooks. Import first refuses when the
 * destination has unsaved changes, then copies or extracts the source into a uniquely named
 * temporary file and opens it as a database. It rejects incompatible snapshots and asks the
 * subclass to verify admin credentials against the snapshot's own users. The merge then runs on a
 * dedicated thread, while progress and the final success or error hook are posted back through the
 * caller's SynchronizationContext.
 */
using System;
using System.Linq;
using System.Threading;
using Ixdalin.Vms.Shared.Infrastructure.Remoting;
using Ixdalin.Vms.Shared.PowerViewer;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Storage;
using ObjectRepository.Tools;
using ObjectRepository.Types;
using ObjectRepositoryObjectBroker = ObjectRepository.ObjectBroker;
using log4net;
using Ionic.Zip;
using System.IO;
using Ixdalin.Vms.Core;
using ObjectRepository.Packages;

namespace ObjectRepository.Vms.ImportExport
{
    /// <summary>
    /// Result of IsImportPossible; None means the import may proceed.
    /// </summary>
    public enum ReasonForImportImpossible
    {
        None,
        CurrentConfigurationHasChanged,
        LatestTransactionIsDirty,
    }

    /// <summary>
    /// Signature of the check handed to CheckCredentials; the importer supplies one that validates
    /// against the snapshot's users, not the destination's.
    /// </summary>
    public delegate bool CheckCredentialsDelegate(string username, string password);

    public abstract class ConfigImporter
    {
        private readonly IRemotingSetting _remotingSetting;
        private readonly IObjectRepositoryAccess _destinationRepository;
        private readonly IInstallationTypeManager _installationTypeManager;

        protected abstract void ShowProgressDialog();
        protected abstract void SetProgress(int progress);
        protected abstract void ExecuteFinishedSuccessfully();
        protected abstract void ExecuteFinishedWithError(Exception ex);
        protected abstract bool CheckCredentials(CheckCredentialsDelegate checkCredentialsDelegate, string sourceFileName);
        protected abstract bool ShowInsufficientLicenseMessage(ObjectRepositoryObjectBroker broker);

        /// <summary>
        /// Uses a no-op installation type manager, so the unlicensed-upgrade step of the import
        /// does nothing.
        /// </summary>
        protected ConfigImporter(IObjectRepositoryAccess destinationRepository, IRemotingSetting remotingSetting)
            : this(destinationRepository, remotingSetting, new NullInstallationTypeManager())
        {
        }

        protected ConfigImporter(IObjectRepositoryAccess destinationRepository, IRemotingSetting remotingSetting, IInstallationTypeManager installationTypeManager)
        {
            _destinationRepository = destinationRepository;
            _remotingSetting = remotingSetting;
            _installationTypeManager = installationTypeManager;
        }

        public bool IsImportPossible()
        {
            ReasonForImportImpossible reason;
            return IsImportPossible(out reason);
        }

        /// <summary>
        /// Checks in order and stops at the first hit: when both conditions hold,
        /// CurrentConfigurationHasChanged is reported.
        /// </summary>
        public bool IsImportPossible(out ReasonForImportImpossible reason)
        {
            reason = ReasonForImportImpossible.None;
            if (_destinationRepository.CurrentConfigurationHasChanged)
            {
                reason = ReasonForImportImpossible.CurrentConfigurationHasChanged;
            }
            else if (_destinationRepository.Latest.Transaction.IsDirty)
            {
                reason = ReasonForImportImpossible.LatestTransactionIsDirty;
            }
            return reason == ReasonForImportImpossible.None;
        }

        /// <summary>
        /// Throws InvalidOperationException before touching any file when import is not possible.
        /// Returns once the background thread is started and ShowProgressDialog has returned; the
        /// outcome arrives later through the finish hooks.
        /// </summary>
        public void Import(string sourceFileName, string currentUserName)
        {
            if (!IsImportPossible())
            {
                throw new InvalidOperationException("Import is not possible because there are changes on the Latest broker.");
            }

            CameraDataObject.ClearLogicalNumberBuffer();

            // A Guid name makes the temporary file unique; the finally block deletes it on every
            // exit path, including a refused credential check or an exception.
            string elementsFilename = Path.Combine(Path.GetTempPath(), string.Format("{0}.gartevo", Guid.NewGuid()));
            try
            {
                // A .zip name, in any letter case, is extracted; any other file is copied as a raw
                // snapshot.
                if (sourceFileName.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
                {
                    ExtractElementsFromZip(sourceFileName, elementsFilename);
                }
                else
                {
                    File.Copy(sourceFileName, elementsFilename);
                }

                using (var snapshotDatabase = OpenDatabase(elementsFilename))
                {
                    var snapshotBroker = new ObjectRepositoryObjectBroker(snapshotDatabase);
                    using (snapshotBroker.Transaction.Begin())
                    {
                        // Refuses a snapshot that is not an IsPowerViewerConfiguration
                        // configuration when the running LatestBroker is one; the opposite
                        // combination is allowed.
                        if (PowerViewerInformationProvider.IsPowerViewerConfiguration(Ixdalin.IoCServiceProvider.ServiceProvider.GetObject<ObjectRepositoryObjectBroker>("LatestBroker")) &&
                            !PowerViewerInformationProvider.IsPowerViewerConfiguration(snapshotBroker))
                        {
                            throw new ConfigFileOpenException(Resources.ErrorConfigFileNotCompatible);
                        }
                        // When credentials are refused the method returns quietly: no exception,
                        // no progress dialog, and the destination stays untouched.
                        if (!CheckCredentials((username, password) => CheckAdminCredentials(snapshotBroker, username, password), sourceFileName))
                        {
                            return;
                        }
                    }

                    // SynchronizationContext.Current is null outside a UI thread; the base
                    // SynchronizationContext then posts callbacks to the thread pool.
                    var synchronizationContext = SynchronizationContext.Current ?? new SynchronizationContext();
                    new Thread(_ => ExecuteImportAsynchronously(snapshotDatabase, sourceFileName, currentUserName, synchronizationContext)) { Name = "ConfigImport" }.Start();
                    ShowProgressDialog();
                }
            }
            finally
            {
                if (File.Exists(elementsFilename))
                {
                    File.Delete(elementsFilename);
                }
            }
        }

        private static Database OpenDatabase(string fileName)
        {
            try
            {
                return MigrationHelper.OpenSnapshot(fileName);
            }
            catch (RepositoryException re)
            {
                throw new ConfigFileOpenException("", re);
            }
        }

        /// <summary>
        /// Overrides the remoting invocation timeout for the whole run and holds the lock on
        /// RemoteProvider until both commits are done. Every exception is posted to
        /// ExecuteFinishedWithError and the early return skips the success post, so exactly one
        /// finish hook runs.
        /// </summary>
        private void ExecuteImportAsynchronously(Database sourceDatabase, string sourceFileName, string currentUserName, SynchronizationContext synchronizationContext)
        {
            using (_remotingSetting.SetInvocationTimeoutOverride(300000))
            {
                lock (_destinationRepository.RemoteProvider)
                {
                    try
                    {
                        using (var sourceElements = sourceDatabase.CreateElementProvider())
                        {
                            using (var destinationElements = _destinationRepository.CreateElementProvider())
                            {
                                // Clears the destination except for version metadata types, which
                                // are also excluded from the import, so the destination keeps its
                                // own metadata.
                                MergeTool.RemoveAllObjects(destinationElements, CorePackage.VersionMetadataTypes.ToArray<Type>());

                                // Each progress value is posted, so SetProgress runs on the
                                // captured context rather than on this worker thread.
                                MergeTool.ImportSnapshot(sourceElements, destinationElements, ElementVersion.Latest, CorePackage.VersionMetadataTypes,
                                    progress => synchronizationContext.Post(e => SetProgress(progress), null));
                            }

                            var logEntry = string.Format("{0} '{1}'", Resources.SnapshotImported, sourceFileName);
                            using (var broker = _destinationRepository.CreateObjectBroker())
                            {
                                using (broker.Transaction.Begin())
                                {
                                    var baseLine = _destinationRepository.GetCurrentBaseLine(broker);
                                    // The label starts with Resources.SnapshotImported, which is
                                    // the prefix IsImportLabel checks.
                                    _destinationRepository.LabelConfig(broker, currentUserName, logEntry, baseLine);

                                    if (!FeatureStatusVerifcation.IsPowerViewerModeLicensed())
                                    {
                                        _installationTypeManager.UpgradePowerViewerConfigToStandardGartevoConfig(broker);
                                    }

                                    var activationState = broker[typeof(ActivationState)].GetFirst<ActivationState>();

                                    // Marks the imported configuration as not yet activated so
                                    // activation remains a separate step.
                                    activationState.Update(currentUserName, true);
                                    activationState.ConfigImportedButNotYetActivated = true;

                                    broker.Transaction.Commit();
                                }
                                // The broker's transaction is committed first, then the repository
                                // as a whole.
                                _destinationRepository.Commit();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        synchronizationContext.Post(e => ExecuteFinishedWithError(ex), null);
                        return;
                    }
                }
            }

            synchronizationContext.Post(e => ExecuteFinishedSuccessfully(), null);
        }

        /// <summary>
        /// Accepts exactly one matching entry outside any folder; zero or several matches throw
        /// ConfigFileOpenException with the matching resource message. FileMode.CreateNew fails if
        /// the target already exists. A ZipException becomes a ConfigFileOpenException with an
        /// empty message, while other exceptions propagate unchanged.
        /// </summary>
        private static void ExtractElementsFromZip(string zipFileName, string elementsDestinationFilename)
        {
            try
            {
                using (ZipFile destinationZip = new ZipFile(zipFileName))
                {
                    var zipEntries = destinationZip.Where(entry => entry.FileName.EndsWith(".gartevo", StringComparison.OrdinalIgnoreCase)
                        && !entry.FileName.Contains("/")); // jump over files in folders

                    if (zipEntries.Count() == 0)
                    {
                        throw new ConfigFileOpenException(Resources.ErrorZipNoElementsFound);
                    }
                    if (zipEntries.Count() > 1)
                    {
                        throw new ConfigFileOpenException(Resources.ErrorZipMoreThanOneElementsFound);
                    }

                    var zipEntry = zipEntries.First<ZipEntry>();

                    using (FileStream fileStreamResSrc = new FileStream(elementsDestinationFilename, FileMode.CreateNew))
                    {
                        zipEntry.Extract(fileStreamResSrc);
                    }
                }
            }
            catch (ZipException)
            {
                throw new ConfigFileOpenException("");
            }
        }

        private static bool CheckAdminCredentials(ObjectRepositoryObjectBroker broker, string userName, string password)
        {
            // Verify login name and password against the login data of the imported configuration
            var loginData = broker[typeof(UserDataObject)].Filter("LoginName", userName).GetFirst() as UserDataObject;
            // An unknown login name gives false; a known user must also have an account enabled
            // now and belong to the admin group before the password is compared.
            if (loginData != null)
            {
                if (!loginData.UserProfile.IsAccountEnabledNow)
                {
                    return false;
                }

                if (!(loginData.UserGroup is UserGroupAdminDataObject))
                {
                    return false;
                }

                return PasswordUtility.ComparePasswordMd5(password, loginData.UserProfile.MD5Hash);
            }
            return false;
        }

        /// <summary>
        /// Counterpart of IsExportLabel: a null label yields false, otherwise the prefix is
        /// compared with culture-sensitive rules.
        /// </summary>
        public static bool IsImportLabel(ConfigLabel label)
        {
            return (label != null && label.Label.StartsWith(Resources.SnapshotImported, StringComparison.CurrentCulture));
        }

        /// <summary>
        /// Both members do nothing; the parameterless overload always returns null.
        /// </summary>
        private sealed class NullInstallationTypeManager : IInstallationTypeManager
        {
            public bool? UpgradePowerViewerConfigToStandardGartevoConfig()
            {
                return null;
            }

            public void UpgradePowerViewerConfigToStandardGartevoConfig(ObjectRepository.IObjectBroker broker)
            {
            }
        }
    }

    /// <summary>
    /// Signals a source file that cannot be opened or is not compatible; several throw sites leave
    /// the message empty and keep the cause only in InnerException.
    /// </summary>
    [Serializable]
    public class ConfigFileOpenException : Exception
    {
        public ConfigFileOpenException()
        {
        }

        public ConfigFileOpenException(string text)
            : base(text)
        {
        }

        public ConfigFileOpenException(string text, Exception innerException)
            : base(text, innerException)
        {
        }

        protected ConfigFileOpenException(System.Runtime.Serialization.SerializationInfo info,
                                   System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
