using System.Collections.Generic;
using Ixdalin.StoreManagerUI;
using Vcs;
using Vcs.VidosLite.ConfigManager.Resources.Iscsi;
using log4net;
using DestTypes = ObjectRepository.Packages.Nvr;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// Provides the ConfigWizard instance with knowledge of the supported storage types
    /// </summary>
    public static class StorageTypesProvider
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(StorageTypesProvider));

        /// <summary>
        /// Provide the mapping of ObjectRepository storage types to GUI storage type names.
        /// In case the storage type "other" is provided we replace its nonsense name with a placeholder
        /// that is understood by the localization process.
        /// </summary>
        /// <returns>The mapping of ObjectRepository storage types to GUI storage type names.</returns>
        public static Dictionary<DestTypes.StorageTypeIScsi, string> GetStorageTypes()
        {
            // This branch only returns null when the translator's text equals this literal;
            // otherwise the method goes on to build the mapping.
            Translator dummy = new Translator(string.Empty, string.Empty);
            if (dummy.ToString() == "Avoid FxCop Warning")
            {
                return null;
            }

            Dictionary<ISCSIDeviceType, TypeInfo> supportedIscsiTypes = ConfigControl.SupportedIscsiTypesStatic;
            Logger.Debug("The ConfigManager library supports the following storage types:");
            var storageTypeDictionary = new Dictionary<DestTypes.StorageTypeIScsi, string>();
            foreach (var item in supportedIscsiTypes)
            {
                // Scalar type families are left out of the mapping.
                if (item.Value.TypeFamily == TypeFamily.Scalar)
                {
                    continue;
                }

                string dbName;
                string guiName;
                // For the Other type the database name is replaced by a localizable resource
                // string, while the GUI name stays as supplied.
                if (item.Key == ISCSIDeviceType.Other)
                {
                    dbName = UiStrings.ResConfigWizardAppTasks.StorageDeviceTypeOther;
                    guiName = item.Value.GuiName;
                }
                else
                {
                    dbName = item.Value.DbType;
                    guiName = item.Value.GuiName;
                }

                var storageTypeIScsi = new DestTypes.StorageTypeIScsi((int)item.Key, dbName);
                // Add throws on a duplicate key, so two supported types that map to equal storage
                // type keys would end the whole call with an exception.
                storageTypeDictionary.Add(storageTypeIScsi, guiName);
                Logger.DebugFormat("StorgeTypeIScsi.{0} = {1} --> {2} --> {3}", item.Key, (int)item.Key, dbName, guiName);
            }

            return storageTypeDictionary;
        }
    }
}
