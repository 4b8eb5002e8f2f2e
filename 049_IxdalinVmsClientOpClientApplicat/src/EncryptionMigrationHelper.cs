/*
 * Migrates locally stored client files to encrypted forms. EncryptElementsAndPasswordFiles walks
 * every system directory under the root path; in each OpClientConfiguration folder it encrypts the
 * elements file when no .dpk companion exists and deletes the outdated UserData.bin.
 * EncryptUserPreferences saves each .dat user preference file again through the preferences helper
 * as a .xdat file and then removes the original. Every step checks for its file first, so a second
 * run leaves files that were already handled alone.
 */
using System;
using System.IO;
using System.Linq;
using Ixdalin.Utilities;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Frontend.OpClient.ServerManagement;
using Ixdalin.Vms.Shared.Communication.UserPreferencesClient;
using log4net;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{
    internal static class EncryptionMigrationHelper
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(EncryptionMigrationHelper));

        public static void EncryptElementsAndPasswordFiles()
        {
            foreach (var systemDir in Directory.GetDirectories(CentralServerManager.GartevoRootPath))
            {
                EncryptElementsIfNeccessary(systemDir);
                RemoveOutdatedUserDataFile(systemDir);
            }
        }

        public static void EncryptUserPreferences(ILocalFileHelper localFileHelper)
        {
            // Only names ending in .dat are taken, and ToArray fixes the list before the loop
            // starts deleting files; for example prefs.dat is written to prefs.xdat.
            var fileNames = localFileHelper.GetAllUserDataFileNames().Where(f => f.EndsWith(".dat")).ToArray();
            foreach (var oldFileName in fileNames)
            {
                var newFileName = Path.ChangeExtension(oldFileName, ".xdat");
                EncryptSingleUserDataFile(oldFileName, newFileName);
            }
        }

        private static void EncryptElementsIfNeccessary(string systemDir)
        {
            var configurationDir = Path.Combine(systemDir, "OpClientConfiguration");
            if (Directory.Exists(configurationDir))
            {
                var elementFile = Path.Combine(configurationDir, "OperatorClient.Elements.gartevo");
                var elementFileDpk = Path.Combine(configurationDir, "OperatorClient.Elements.gartevo.dpk");

                // An existing .dpk file counts as proof that encryption already ran, so each
                // elements file is encrypted at most once, and its backups are deleted only after
                // encryption returns.
                if (File.Exists(elementFile) && !File.Exists(elementFileDpk))
                {
                    Logger.InfoFormat("Encrypting file: {0}", elementFile);
                    ElementsHelper.EncryptElements(elementFile);
                    ElementsHelper.DeleteBackups(elementFile);
                }
            }
        }

        private static void RemoveOutdatedUserDataFile(string systemDir)
        {
            var configurationDir = Path.Combine(systemDir, "OpClientConfiguration");
            if (Directory.Exists(configurationDir))
            {
                var outdatedUserDataFile = Path.Combine(configurationDir, "UserData.bin");
                if (File.Exists(outdatedUserDataFile))
                {
                    Logger.InfoFormat("Removing file: {0}", outdatedUserDataFile);
                    File.Delete(outdatedUserDataFile);
                }
            }
        }

        private static void EncryptSingleUserDataFile(string oldFileName, string newFileName)
        {
            // The old file is deleted only after the new one is saved; a non-critical failure is
            // logged and the loop continues, so a .dat file that could not be migrated is tried
            // again on the next run.
            try
            {
                Logger.InfoFormat("Encrypting file: {0}", newFileName);
                var content = File.ReadAllBytes(oldFileName);
                UserPreferencesHelper.SavePreferencesToClientSideFile(newFileName, content);
                Logger.InfoFormat("Removing file: {0}", oldFileName);
                File.Delete(oldFileName);
            }
            catch (Exception e) when (!ExceptionHandler.IsCritical(e))
            {
                Logger.ErrorFormat("Exception while migrating encryption of user preferences file {0}: {1}", oldFileName, e.Message);
            }
        }
    }
}
