/*
 * Opens the configuration file through file-backed storage and builds one broker over it, keeping
 * both in static fields so each later access reuses the same instances. The connection string is
 * read only when LocalProvider is first touched, so Program sets the file connection before asking
 * for Latest. Latest starts a transaction once, when it is created.
 */
using Ixdalin.Utilities;
using System.IO;

namespace UserProfileCleanupTool
{
    internal class RepositoryAccess
    {
        /// <summary>
        /// Passed as the fallback to ConfigReader.GetInt when the broker is built in Latest.
        /// </summary>
        private const int DefaultLatestBrokerCacheSize = 400000000;  // 400 millions

        private static ObjectRepository.Storage.StorageManager localDatabase;

        private static ObjectRepository.ObjectBroker latest;

        /// <summary>
        /// Private so the class cannot be instantiated; all members are static.
        /// </summary>
        private RepositoryAccess() { }

        /// <summary>
        /// Read again on every access, but only the value seen at the first LocalProvider call
        /// takes effect.
        /// </summary>
        private static string ConnectionString => Ixdalin.Configuration.ConfigurationMode.LocalDatabase;

        /// <summary>
        /// Name of the config file that is used if no connection string has been set.
        /// </summary>
        private static string DefaultConnectionString
        {
            get
            {
                // Used only when ConnectionString is null; it matches
                // CmdLineArguments.DefaultConfigFileName.
                return "Elements.gartevo";
            }
        }

        #region repository access methods

        public static void RegisterDataPackages()
        {
            ObjectRepository.TypeSystem.TypeManager.RegisterPackage(typeof(ObjectRepository.Packages.Core.CorePackage));
            ObjectRepository.TypeSystem.TypeManager.RegisterPackage(typeof(ObjectRepository.Packages.Schedules.SchedulePackage));
            ObjectRepository.TypeSystem.TypeManager.RegisterPackage(typeof(ObjectRepository.Packages.UserManagement.UserManagementPackage));
            ObjectRepository.TypeSystem.TypeManager.RegisterPackage(typeof(ObjectRepository.Packages.SystemSettings.SystemSettingsPackage));
            ObjectRepository.TypeSystem.TypeManager.RegisterPackage(typeof(ObjectRepository.Packages.Trees.TreePackage));
        }

        public static ObjectRepository.Storage.IElementProvider LocalProvider
        {
            get
            {
                // The storage is opened once; later changes to the connection mode or connection
                // string are ignored after this.
                if (localDatabase == null)
                {
                    string connectionString = ConnectionString != null ? ConnectionString : DefaultConnectionString;

                    var storage = new ObjectRepository.Storage.FileStorage.FileStorage();
                    // Outside local mode the directory part of the connection string is dropped,
                    // and only its file name is used under %ProgramData%\Ixdalin\VMS.
                    if (!Ixdalin.Configuration.ConfigurationMode.Local)
                    {
                        // the .gartevo file is expected in the directory "%ProgramData%\Ixdalin\VMS"
                        var progData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                        progData += @"\Ixdalin\VMS";  // create missing directory levels if they don't exist
                        if (!Directory.Exists(progData))
                        {
                            Directory.CreateDirectory(progData);
                        }

                        // For example, "D:\x\Elements.gartevo" becomes
                        // "C:\ProgramData\Ixdalin\VMS\Elements.gartevo" when CommonApplicationData is
                        // C:\ProgramData.
                        connectionString = progData + @"\" + Path.GetFileName(connectionString);
                    }

                    // The StorageManager is assigned to the field before Open, so if Open throws,
                    // later calls return the unopened manager rather than retrying.
                    localDatabase = new ObjectRepository.Storage.StorageManager(storage);
                    localDatabase.Open(connectionString);
                }

                return localDatabase;
            }
        }

        public static ObjectRepository.ObjectBroker Latest
        {
            get
            {
                // Built on first use from LocalProvider, so the first call opens the file.
                if (latest == null)
                {
                    int size = ConfigReader.GetInt("LatestBrokerCacheSize", DefaultLatestBrokerCacheSize);
                    latest = new ObjectRepository.ObjectBroker(LocalProvider, size);
                    // RemovedUnreferencedUserProfileDataObjects persists and invalidates this
                    // transaction after removing objects.
                    latest.Transaction.Begin();
                }

                return latest;
            }
        }
        #endregion

    }
}
