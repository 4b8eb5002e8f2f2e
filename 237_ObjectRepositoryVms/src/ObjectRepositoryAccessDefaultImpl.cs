/*
 * Gives the program access to an element repository. It lazily opens a local file-backed database,
 * or, when no database is configured and local mode is off, a WCF-backed element provider, and
 * hands out object brokers over it. Two long-lived brokers are kept: Latest for the newest state,
 * and Current pinned to the working version stored in the CurrentConfigVersion object. Commit
 * persists Latest and calls ReloadData, which re-reads the working version and refreshes the
 * cached factories and camera locations. Opening the local database first upgrades its schema,
 * making a numbered backup beforehand, and then runs BackupAndEncryptDatabase. That method closes
 * the storage, takes a system-wide mutex and semaphore, writes copies next to the database file
 * and reopens it. Objects added to Latest get authorizations and initial event settings through
 * OnLatestAfterObjectAdded.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.EventsAndAlarms.SettingFactory;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Tools;
using ObjectRepository.TypeSystem;
using ObjectRepository.Types;
using ObjectRepository.Vms.Accessor;
using ObjectRepository.Vms.Events;
using ObjectRepository.Vms.Wcf;
using log4net;

using Ixdalin.Utilities;
using Ixdalin.Configuration;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.Infrastructure.Remoting;
using Ixdalin.Vms.Shared.WebServices.Contracts.Repository;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.Communication.WcfClient;

namespace ObjectRepository.Vms
{
	public class ObjectRepositoryAccessDefaultImpl : IObjectRepositoryAccess
	{
		/// <summary>
		/// Default cache size of 200 * 1000000 = 200,000,000, used for the Latest broker when the
		/// LatestBrokerCacheSize config key gives no value.
		/// </summary>
		private const int LatestBrokerCacheSize = 200*1000000;
		/// <summary>
		/// Default for the Current broker when CurrentBrokerCacheSize is not configured.
		/// </summary>
		private const int CurrentBrokerCacheSize = 200*1000000;
		/// <summary>
		/// Milliseconds passed to WaitOne on the request mutex in BackupAndEncryptDatabase; 30000
		/// ms is 30 s.
		/// </summary>
		private int requestTimeout = 30000;
		/// <summary>
		/// Milliseconds passed to WaitOne on the backup semaphore; it is waited for only after the
		/// mutex has been obtained.
		/// </summary>
		private int semaTimeout = 30000;
		/// <summary>
		/// The Global\ prefix places these named kernel objects in the global namespace, so
		/// processes in other sessions open the same mutex and semaphore.
		/// </summary>
		private const string GlobalRequestbackupfileaccessmutex = @"Global\RequestBackupFileAccessMutex";
		private const string GlobalLockbackupfileaccesssema = @"Global\LockBackupFileAccessSema";
		/// <summary>
		/// Created lazily in BackupAndEncryptDatabase unless SetLocalDatabase has already supplied
		/// it.
		/// </summary>
		private Mutex requestBackupFileAccessMutex;
		private Semaphore lockBackupFileAccessSema;

		
		/// <summary>
		/// The getter of CurrentWorkingVersion reloads this from storage only while its Version is
		/// ElementVersion.Invalid; ReloadData and the setter overwrite it.
		/// </summary>
		private ObjectRepositoryVersion currentWorkingVersion = ObjectRepositoryVersion.Null();
		/// <summary>
		/// Per-camera cache filled by GetLogicalTreeLocation and emptied by ReloadData, so
		/// locations are recomputed after every commit or invalidation.
		/// </summary>
		private readonly Dictionary<CameraDataObject, string> cameraLocations = new Dictionary<CameraDataObject, string>();
		/// <summary>
		/// Created once by the Latest getter, which also attaches OnLatestAfterObjectAdded to it.
		/// </summary>
		private ObjectBroker latest;
		/// <summary>
		/// Created once by the Current getter and read at CurrentWorkingVersion.
		/// </summary>
		private IObjectBroker current;
		private bool schemaUpdated;
		private EventSettingItemFactory eventSettingFactory;
		private StateConditionFactory stateConditionFactory;
		private ScheduleDataObject defaultAlwaysSchedule;
		
	    /// <summary>
	    /// Filled by latest_CollectInstallObjects while InstallPackages runs
	    /// SchemaTool.InstallSchema, then replayed through OnLatestAfterObjectAdded.
	    /// </summary>
	    private ArrayList installObjects;
		/// <summary>
		/// Built from the first broker seen by OnLatestAfterObjectAdded and reused for all later
		/// objects, even from other brokers.
		/// </summary>
		private IEventDataObjectFilter eventDataObjectFilter;

		private const string DatabaseFileExtension = ".gartevo";
		private const string DatabaseFileName = "Elements";
		private const string DatabaseBackupExtension = "_Backup";
		
		private static readonly ILog Logger = LogManager.GetLogger(typeof(ObjectRepositoryAccessDefaultImpl));
		
        /// <summary />
        public ObjectRepositoryAccessDefaultImpl()
        {
            // Fills the type information before any broker exists; the Latest getter registers
            // again when it creates its broker.
            this.RegisterPackages();
        }
        
		/// <summary>
		/// Built on first use over the Latest broker; ReloadData calls Reload on it once it exists.
		/// </summary>
		public EventSettingItemFactory EventSettingFactory
		{
			get
			{
				if(eventSettingFactory == null)
				{
					eventSettingFactory = new EventSettingItemFactory(Latest);
				}
				return eventSettingFactory; 
			}
		}

		/// <summary>
		/// Computes the location once per camera from Latest and caches it until ReloadData clears
		/// the dictionary.
		/// </summary>
		public string GetLogicalTreeLocation(CameraDataObject camera)
		{
			string location;
			if (!cameraLocations.TryGetValue(camera, out location))
			{
				location = CameraDataObject.Location(camera, Latest);
				cameraLocations.Add(camera, location);
			}
			return location;
		}
		
		public StateConditionFactory StateConditionFactory
		{
			get
			{
				if(stateConditionFactory == null)
				{
					stateConditionFactory = new StateConditionFactory(Latest);
				}
				return stateConditionFactory; 
			}
		}

		/// <summary>
		/// Null when the Database key is absent; CreateElementProvider then uses the remote service
		/// unless local mode is on.
		/// </summary>
		private string ConnectionString
		{ 
			get
			{
				return ConfigReader.GetString("Database");
			}
		}

		private string DefaultConnectionString
		{
			get
			{
				return "elements.gartevo";
			}
		}

		private ConnectionStorageType ConnectionType
		{
			get
			{
				return ConnectionStorageType.File;
			}
		}

		/// <summary>
		/// Closes and reopens the storage under a lock on the Database object, then Invalidate
		/// drops Latest's state and re-reads the working version.
		/// </summary>
		public void Reset()
		{
			if (localDatabaseManager != null)
			{
                lock(localDatabaseManager)
                {
    				localDatabaseManager.StorageManager.Close();
    				localDatabaseManager.StorageManager.Open(localDatabaseManager.StorageManager.ConnectionString);
                }
			}
			
			Invalidate();
		}

		private Database localDatabaseManager;

		/// <summary>
		/// Built on first access. Local mode uses ConfigurationMode.LocalDatabase unchanged;
		/// otherwise the configured or default name is used. A relative non-local name keeps only
		/// its file name and is placed in a fixed folder under the common application data folder,
		/// which is created if missing.
		/// </summary>
		public Database LocalDatabaseManager
		{
			get
			{
				if (localDatabaseManager == null)
				{
					string connectionString;
					if (ConfigurationMode.Local)
					{
						connectionString = ConfigurationMode.LocalDatabase;
					}
					else
					{
						connectionString = ConnectionString ?? DefaultConnectionString;
					}

					IElementStorage elementStorage = new FileStorage();
					// Handle relative paths
					if (!Path.IsPathRooted(connectionString) && !ConfigurationMode.Local)
					{
						string programDataPath =
							Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
						programDataPath = programDataPath + @"\Ixdalin\VMS";
						if (!Directory.Exists(programDataPath))
						{
							Directory.CreateDirectory(programDataPath);
						}

						connectionString = programDataPath + @"\" + Path.GetFileName(connectionString);
					}
					StorageManager storageManager = new StorageManager(elementStorage);
					// The counter drops only on failure. The first failure logs 9 more tries, and
					// the tenth failure reaches 0 and rethrows. That gives at most 10 attempts
					// with a 1 s sleep between them.
					for (int i = 10; i > 0;)
					{
					    try
					    {
					        storageManager.Open(connectionString);
					    }
					    catch (Exception ex)
					    {
					        i--;
                            Logger.WarnFormat("Error opening Elements.gartevo (will try {0} more times)\r\n{1}", i, ex.Message);
                            if (i == 0)
					        {
					            throw;
					        }
                            
					        Thread.Sleep(1000);
                            continue;
					    }

					    // Reached only when Open succeeded, ending the retry loop.
					    break;
					}
					// The schema upgrade runs on the open storage before the Database wrapper
					// exists, so no provider is handed out over an old schema.
					UpgradeDatabase(storageManager);
					localDatabaseManager = new Database(storageManager);
					// Must follow the assignment above, because BackupAndEncryptDatabase returns
					// at once while localDatabaseManager is null.
					BackupAndEncryptDatabase();
				}
				return localDatabaseManager;
			}
		}
		
		/// <summary>
		/// Every path out of this method after the storage is closed reopens it: both timeout
		/// branches reopen before throwing, and the finally block reopens after the copies.
		/// </summary>
		public void BackupAndEncryptDatabase()
		{
            if (localDatabaseManager == null || localDatabaseManager.StorageManager.ConnectionString == string.Empty)
            {
                return;
            }
            
            if (requestBackupFileAccessMutex == null)
            {
                       
                // Full control for the world SID lets processes running under other accounts open
                // the same named mutex.
                var mxSec = new MutexSecurity();
                    
                var rule = new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),  MutexRights.FullControl, AccessControlType.Allow);   
                mxSec.AddAccessRule(rule);
                    
                bool mutexCreated;
                requestBackupFileAccessMutex = new Mutex(false, GlobalRequestbackupfileaccessmutex, out mutexCreated, mxSec);
                Logger.InfoFormat("mutex {0} created: {1}", GlobalRequestbackupfileaccessmutex, mutexCreated);
            }

            if (lockBackupFileAccessSema == null)
            {
                var semaphoreSec = new SemaphoreSecurity();

                var rule = new SemaphoreAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), SemaphoreRights.FullControl, AccessControlType.Allow); 
                semaphoreSec.AddAccessRule(rule);
                
                bool semaphoreCreated;
                // Initial and maximum count of 1 make the semaphore a single system-wide lock on
                // the backup files.
                lockBackupFileAccessSema = new Semaphore(1, 1, GlobalLockbackupfileaccesssema, out semaphoreCreated, semaphoreSec);
                Logger.InfoFormat("semaphore {0} created: {1}", GlobalLockbackupfileaccesssema, semaphoreCreated);
            }

            // The storage is closed so the database file can be copied and overwritten below.
            localDatabaseManager.StorageManager.Close();           

            var path1 = localDatabaseManager.StorageManager.ConnectionString + ".bak";

            var sw = new Stopwatch();
            sw.Start();
            
            try
            {
                // If WaitOne throws AbandonedMutexException, the mutex is still acquired by this
                // thread, so the handler only logs and the code continues.
                if (!requestBackupFileAccessMutex.WaitOne(requestTimeout))
                {
                    localDatabaseManager.StorageManager.Open(localDatabaseManager.StorageManager.ConnectionString);
                    throw new RepositoryException("Global\\RequestBackupFileAccessMutex timedout");
                }
            }
            catch (AbandonedMutexException)
            {
                Logger.WarnFormat("AbandonedMutexException occurred on WaitOne");                   
            }
            
            // On a semaphore timeout the already held mutex is released and the storage reopened
            // before throwing.
            if (!lockBackupFileAccessSema.WaitOne(semaTimeout))
            {
                requestBackupFileAccessMutex.ReleaseMutex();
                localDatabaseManager.StorageManager.Open(localDatabaseManager.StorageManager.ConnectionString);
                throw new RepositoryException("Global\\LockBackupFileAccessSema timedout");
            }
            
            
                        
            sw.Stop();
            
            var msg = string.Format("Mutex and Semaphore request took {0} ms", sw.ElapsedMilliseconds);
            // Waits over 5000 ms are logged at Info level; shorter ones only at Debug.
            if (sw.ElapsedMilliseconds > 5000)
            {
                Logger.InfoFormat(msg);    
            }
            else
            {
                Logger.DebugFormat(msg);    
            }
            
            try
            {
                // The plain copy overwrites any earlier .bak file. On Windows the built-in Users
                // group is then given read access to it.
                File.Copy(localDatabaseManager.StorageManager.ConnectionString, path1, true);

                // makes this file readable for all users (and system)
                var usersSec = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

                // Windows ACLs; under Mono (no file ACLs) the file keeps its Unix permissions.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                var acl = File.GetAccessControl(path1);
                var rule = new FileSystemAccessRule(usersSec, FileSystemRights.Read, AccessControlType.Allow);
                acl.AddAccessRule(rule);
                File.SetAccessControl(path1, acl);
                }

                var path2 = localDatabaseManager.StorageManager.ConnectionString + ".uenc";
                var path3 = localDatabaseManager.StorageManager.ConnectionString + ".enc";

                // Writes an encrypted copy to the .enc path. Only on success is an unencrypted
                // .uenc copy made readable by Users, and the database file itself replaced by the
                // .enc content. The temporary .enc file is then deleted.
                var result = FileStorage.EncryptFile(localDatabaseManager.StorageManager.ConnectionString, path3, null);
                if (result)
                {
                    File.Copy(localDatabaseManager.StorageManager.ConnectionString, path2, true);


                    var userSec2 = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
                    var acl2 = File.GetAccessControl(path2);
                    var rule2 = new FileSystemAccessRule(userSec2, FileSystemRights.Read,
                        AccessControlType.Allow);
                    acl2.AddAccessRule(rule2);
                    File.SetAccessControl(path2, acl2);

                    File.Copy(path3, localDatabaseManager.StorageManager.ConnectionString, true);
                    File.Delete(path3);
                }
            }
            finally
            {
                try
                {
                    // Release throws SemaphoreFullException when the count is already at its
                    // maximum of 1; that case is logged and the mutex is still released.
                    lockBackupFileAccessSema.Release();    
                }
                catch (SemaphoreFullException)
                {    
                   Logger.InfoFormat("SemaphoreFullException catched on lockBackupFileAccessSema.Release()");
                } 
                requestBackupFileAccessMutex.ReleaseMutex();
                localDatabaseManager.StorageManager.Open(localDatabaseManager.StorageManager.ConnectionString);
            }

            

		}	


		/// <summary>
		/// Closes the storage and moves the database file to its path plus suffix, deleting any
		/// file already there. Non-critical errors are logged and swallowed, and the storage is
		/// left closed in all cases.
		/// </summary>
		public void CloseAndRenameElementsFile(string suffix)
		{
            var path = localDatabaseManager.StorageManager.ConnectionString + suffix;
            localDatabaseManager.StorageManager.Close();


            try
            {
                if (File.Exists(path)) 
                {
                    File.Delete(path);
                }

                File.Move(localDatabaseManager.StorageManager.ConnectionString, path);
            }
            catch (Exception ex)
            {
                if (ExceptionHandler.IsCritical(ex))
                {
                    throw;
                }
                Logger.ErrorFormat("Original standard GARTEVO file could not be deleted: {0}", ex.Message);
            }
		}

		/// <summary>
		/// Checks for a needed upgrade only when the store has at least ElementVersion.Initial,
		/// inside a transaction. If one is needed it closes the storage, writes a numbered backup
		/// and reopens. It then restores the version after the working one (working version 41
		/// restores 42), closes again, runs MigrationHelper.UpgradePackages on the file and
		/// reopens. Returns whether this migration ran.
		/// </summary>
		public bool UpgradeDatabase(StorageManager database)
		{
            var connectionString = database.ConnectionString; 
            
            var upgradeRequired = false;
            var broker = new ObjectBroker(database);
            if (database.LatestVersion >= ElementVersion.Initial)
            {
                using (broker.Transaction.Begin())
                {
                    upgradeRequired = SchemaTool.IsUpgradeRequired(broker);
                }
            }

            if (upgradeRequired)
            {
                database.Close();
                BackupDatabase(connectionString);
                database.Open(connectionString);
                
                var removeWorkingVersion = ReadCurrentWorkingVersion(database);
                // int.MaxValue is the value ReadCurrentWorkingVersion returns when no
                // CurrentConfigVersion object exists; RestoreVersion is skipped in that case.
                if (removeWorkingVersion.Version != (ElementVersion)int.MaxValue)
                {
                    database.RestoreVersion(removeWorkingVersion.Version + 1);
                }
                
                database.Close();
                MigrationHelper.UpgradePackages(connectionString);
                database.Open(connectionString);
                Logger.Info("Migration: succeeded");
            }

            return upgradeRequired;
        }

        /// <summary>
        /// Writes the copy next to the database as Elements_Backup plus a two-digit number, an
        /// underscore, the runtime product version and the database extension.
        /// </summary>
        private void BackupDatabase(string path)
        {
            string directory = Path.GetDirectoryName(path);
            ArrayList backups = new ArrayList(Directory.GetFiles(directory, "Elements_Backup*.gartevo"));
            // Index just past the two-digit number. For directory C:\d this is 4 + 1 + 8 + 7 + 2 =
            // 22, so "C:\d\Elements_Backup03_<version>.gartevo" is cut to
            // "C:\d\Elements_Backup03".
            int fileNameStartsAt = directory.Length + @"\".Length + DatabaseFileName.Length + DatabaseBackupExtension.Length + 2;
            for (int i = 0; i < backups.Count; i++)
            {
                backups[i] = ((string)backups[i]).Substring(0, fileNameStartsAt);
            }
            int number = 1; // Must start with number 01!
            // Picks the lowest number from 01 to 98 not in use, so with 01 and 02 present it picks
            // 03. If all 98 are taken the loop ends at 99, and that file is overwritten by each
            // later backup.
            for (; number < 99; number++)
            {
                string offset = string.Format("{0:00}", number);
                if (backups.IndexOf(directory + @"\" + DatabaseFileName + DatabaseBackupExtension + offset) < 0)
                {
                    break;
                }
            }

            string backupName = string.Format("{0:00}", number);
            string version = MigrationHelper.GetRuntimeProductVersion();
            string backupPath = directory + @"\" + DatabaseFileName + DatabaseBackupExtension + backupName + '_' + version + DatabaseFileExtension;
            File.Copy(path, backupPath, true);
        }


		/// <summary>
		/// Looks up the remoting object at ElementService.rem by its provider interface and casts
		/// it to IElementService.
		/// </summary>
		private IElementService RemoteElementService
		{
			get
			{
				return (IElementService)RemotingService.GetObject(typeof(IElementProviderService), "ElementService.rem");			}
		}

		/// <summary>
		/// Each call builds a new provider through CreateElementProvider; callers dispose the
		/// returned broker.
		/// </summary>
		public ObjectBroker CreateObjectBroker()
		{
			return new ObjectBroker(CreateElementProvider());
		}

		private ObjectBroker CreateObjectBroker(int cacheSize)
		{
			return new ObjectBroker(CreateElementProvider(), cacheSize);
		}

		private IElementProviderService elementProviderService;
		private IElementProviderFactory elementProviderFactory;
		/// <summary>
		/// Chooses the local Database as factory when a connection string is configured or local
		/// mode is on. Choosing it opens the local database on first use. Otherwise a WCF provider
		/// service over RepositoryService is kept and each call returns a proxy over it. Remote
		/// operation failures are wrapped in an ApplicationException.
		/// </summary>
		public IElementProvider CreateElementProvider()
		{
            if (elementProviderService == null)
            {
                if (ConnectionString != null || ConfigurationMode.Local)
                {
                    elementProviderFactory = LocalDatabaseManager;
                    Logger.InfoFormat("LocalDatabaseManager used as elementProviderFactory with connectionString '{0}'.", LocalDatabaseManager.StorageManager.ConnectionString);
                }
                else
                {
                    elementProviderService = new WcfElementProviderService(RepositoryService);
                }
            }

			try
			{
                if (elementProviderService != null)
                {
    				return new ElementProviderProxy(elementProviderService);
                }
                else
                {
					return elementProviderFactory.CreateElementProvider();      
                }
			}
			catch (Belikov.GenuineChannels.OperationException ex)
			{
				throw new ApplicationException("Error creating element provider:", ex);
			}
		}

		private WcfRepositoryServiceClient repositoryService;
		/// <summary>
		/// Created once with the factory delegate for authenticated clients of IRepositoryService
		/// and the name RepositoryService.
		/// </summary>
		public WcfRepositoryServiceClient RepositoryService
		{
			get
			{
				if (repositoryService == null)
				{
				    repositoryService = new WcfRepositoryServiceClient(WcfClientFactory.CreateAuthenticatedWcfClient<IRepositoryService>, "RepositoryService");
				}
				return repositoryService;
			}
		}
		
		/// <summary>
		/// Opens a fresh provider on each read and disposes it after taking its LatestVersion.
		/// </summary>
		public ElementVersion RemoteVersion
		{
			get
			{ 
				using (IElementProvider elements = CreateElementProvider())
				{
					ElementVersion remoteVersion = elements.LatestVersion;
					return remoteVersion;
				}
		    }
		}

		/// <summary>
		/// Returns a new provider on each access, which the caller must dispose.
		/// </summary>
		public IElementProvider RemoteProvider
		{
			get
			{
				return CreateElementProvider(); 
			}
		}

		/// <summary>
		/// Creates the broker once and attaches the add handler. Whenever the transaction level is
		/// below zero, a new transaction is begun, so callers always get a broker inside a
		/// transaction.
		/// </summary>
		public ObjectBroker Latest
		{
			get
			{
				if (latest == null || latest.Transaction.Level < 0)
				{
					if (latest == null)
					{
						// Register Packages to fill type information with basic data objects 
						RegisterCorePackages.Register();
					    latest = CreateObjectBroker(ConfigReader.GetInt("LatestBrokerCacheSize", LatestBrokerCacheSize));
						Logger.Info("Created LatestBroker.");
						latest.AfterObjectAdded += OnLatestAfterObjectAdded;
					}
					latest.Transaction.Begin();
				}
				return latest;
			}
		}
		
		/// <summary>
		/// An independent broker with the same cache size as Latest. It gets no add handler and no
		/// open transaction.
		/// </summary>
		public IObjectBroker CreateTemporaryLatest()
		{
		    return CreateObjectBroker(ConfigReader.GetInt("LatestBrokerCacheSize", LatestBrokerCacheSize));
        }

		public IObjectBroker Current
		{
			get
			{
				if (current == null || current.Transaction.Level < 0)
				{
					if (current == null)
					{
						current = CreateObjectBroker(ConfigReader.GetInt("CurrentBrokerCacheSize", CurrentBrokerCacheSize));
						Logger.Info("Created CurrentBroker.");
					}
					// The working version is set before Begin so the new transaction reads the
					// configuration at CurrentWorkingVersion; reading it may open a provider.
					current.Transaction.WorkingVersion = CurrentWorkingVersion.Version;
					current.Transaction.Begin();
				}
				return current;
			}
		}

		private void RegisterPackages()
		{
			// Register Packages to fill type information with basic data objects 
			RegisterCorePackages.Register();
		}

		/// <summary>
		/// Sets schemaUpdated on success; nothing in this class ever clears it again.
		/// </summary>
		public bool InstallPackages()
		{
			var result = InstallPackages(Latest);
			if (result)
			{
				schemaUpdated = true;
			}
			return result;
		}
		
		public bool SchemaUpdated
		{
			get
			{
				return schemaUpdated;
			}
		}

		/// <summary>
		/// Under a lock on the broker the regular add handler is swapped for a collector while the
		/// schema installs. The finally block restores the handler even if installation throws. The
		/// collected objects are then passed to the regular handler one by one, and the migrated
		/// version is labelled only when installation reported a change.
		/// </summary>
		public bool InstallPackages(ObjectBroker broker)
		{
			lock (broker)
			{
				installObjects = new ArrayList();
				broker.AfterObjectAdded -= OnLatestAfterObjectAdded;
				broker.AfterObjectAdded += latest_CollectInstallObjects;
				bool result = false;
                
				try
				{
					result = SchemaTool.InstallSchema(broker);
				}
				finally
				{
					broker.AfterObjectAdded -= latest_CollectInstallObjects;
					broker.AfterObjectAdded += OnLatestAfterObjectAdded;

				}
				foreach (DataObject obj in installObjects)
				{
				    if (Logger.IsDebugEnabled)
				    {
				        Logger.DebugFormat("Type: {0} ToString: {1} DataObjectId: {2}", obj.GetType(), obj, obj.DataObjectId);
				    }
					this.OnLatestAfterObjectAdded(broker, obj);
				}

				if (result)
				{
					MigrationHelper.LabelMigratedVersion(broker);
				}
				return result;
			}
		}

		/// <summary>
		/// Records each object created during schema installation; deferring the handler until
		/// after installation is the purpose of the swap in InstallPackages.
		/// </summary>
		private void latest_CollectInstallObjects(IObjectBroker broker, DataObject newObject)
		{
		    if (Logger.IsDebugEnabled)
		    {
		        Logger.DebugFormat("Type: {0} ToString: {1} DataObjectId: {2}", newObject.GetType(), newObject, newObject.DataObjectId);
		    }

		    installObjects.Add(newObject);
		}

		/// <summary>
		/// Returns a new progress meter for the given broker on each call.
		/// </summary>
		public ObjectCommitProgressMeter ProgressMeter(ObjectBroker broker)
		{
			return new ProgressMeterImp(broker);
		}

		/// <summary>
		/// Reading Latest may begin a new transaction before the lock is taken; its cached state is
		/// then invalidated and the working version re-read.
		/// </summary>
		public void Invalidate()
		{
			lock (Latest)
			{
				Latest.Transaction.Invalidate();
			}
			ReloadData();
		}

		/// <summary>
		/// Holds a lock on Current while it re-reads the working version through a fresh provider.
		/// Current is invalidated only when that version differs. The factories that exist are
		/// reloaded and the camera location cache is cleared.
		/// </summary>
		private void ReloadData()
		{
			lock (Current)
			{
			    ObjectRepositoryVersion currentState;
                using (IElementProvider elementProvider = CreateElementProvider()) {
                    currentState = ReadCurrentWorkingVersion(elementProvider);
                }
				if (currentWorkingVersion != currentState)
				{
					currentWorkingVersion = currentState;
					Current.Transaction.Invalidate(currentState.Version);
				}
				if (eventSettingFactory != null)
				{
					eventSettingFactory.Reload();
				}
				if (stateConditionFactory != null)
				{
					stateConditionFactory.Reload();
				}
				if (cameraLocations != null)
				{
					cameraLocations.Clear();
				}
			}
		}

		/// <summary>
		/// In non-local mode the remote invocation timeout is overridden with 300000 for the
		/// duration of Persist. Latest is then invalidated and ReloadData refreshes the working
		/// version and caches.
		/// </summary>
		public void Commit()
		{
			lock (Latest)
			{
				if (ConfigurationMode.Local)
				{
					Latest.Transaction.Persist();
				}
				else
				{
					IRemotingSetting remotingSetting = new RemotingSetting();
					using (remotingSetting.SetInvocationTimeoutOverride(300000))
					{
						Latest.Transaction.Persist();
					}
				}
				Latest.Transaction.Invalidate();
			}
			ReloadData();
		}
		
		/// <summary>
		/// Does nothing when Latest has no pending changes; otherwise records the user on the first
		/// ActivationState with activation requested, then commits.
		/// </summary>
		public void Commit(String user)
		{
			if (Latest.Transaction.IsDirty)
			{
				ActivationState activationState = (ActivationState)Latest[typeof(ActivationState)].GetFirst();
				activationState.Update(user, true);
				Commit();
			}
		}

		/// <summary>
		/// Uses a separate broker and transaction, so it reads the stored state and not Latest's
		/// uncommitted changes.
		/// </summary>
		public bool RequestActivation
		{
			get
			{
				using (ObjectBroker broker = CreateObjectBroker())
				{
					using (broker.Transaction.Begin())
					{
						ActivationState state = broker[typeof(ActivationState)].GetFirst() as ActivationState;
						return state.RequireActivation;
					}
				}
			}
		}
		
		/// <summary>
		/// Compares the working version against the newest version known to Latest's element
		/// provider.
		/// </summary>
		public bool CurrentConfigurationHasChanged
		{
			get
			{
				var latestVersion = Latest.Transaction.ElementProvider.LatestVersion;
				var currentVersion = CurrentWorkingVersion.Version;
				return ElementVersionComparer.ConfigurationHasChanged(currentVersion, latestVersion);
			}
		}

		/// <summary>
		/// Retries with a new transaction on the same broker each time a ConcurrencyException
		/// occurs, with no retry limit. It commits only when activation is still requested,
		/// clearing both flags.
		/// </summary>
		public void ResetActivationRequest(String user)
		{
			using (ObjectBroker broker = CreateObjectBroker())
			{
				bool concurency = false;
				do
				{
					concurency = false;
					try
					{
						using (broker.Transaction.Begin())
						{
							ActivationState state = (ActivationState)broker[typeof(ActivationState)].GetFirst();
							if (state.RequireActivation)
							{
								state.Update(user, false);
								state.ConfigImportedButNotYetActivated = false;
								broker.Transaction.Commit();
							}
						}
					}
					catch (ConcurrencyException)
					{
						concurency = true;
					}
				} while (concurency);
			}
		}

		/// <summary>
		/// The getter reads from storage only while the cached version is Invalid. The setter
		/// invalidates Current at the new version under a lock before storing it.
		/// </summary>
		public ObjectRepositoryVersion CurrentWorkingVersion
		{
			get
			{
				if (currentWorkingVersion.Version == ElementVersion.Invalid)
				{
					using (IElementProvider elementProvider = CreateElementProvider())
					{
						currentWorkingVersion = ReadCurrentWorkingVersion(elementProvider);
					}
				}
				return currentWorkingVersion;
			}
			set
			{
				lock (Current)
				{
					Current.Transaction.Invalidate(value.Version);
					currentWorkingVersion = value;
				}
			}
		}

		/// <summary>
		/// Reads the first CurrentConfigVersion through a temporary broker while holding a lock on
		/// the provider. When none exists it returns int.MaxValue, Guid.Empty and false, which
		/// UpgradeDatabase checks for.
		/// </summary>
		private ObjectRepositoryVersion ReadCurrentWorkingVersion(IElementProvider elementProvider)
		{
            lock (elementProvider)
            {
				ObjectBroker localCurrent = new ObjectBroker(elementProvider);
				using (localCurrent.Transaction.Begin())
				{
					var version = localCurrent[typeof(CurrentConfigVersion)].GetFirst() as CurrentConfigVersion;
					if (version != null)
                    return new ObjectRepositoryVersion(version.Version, version.ActivationId, version.ForceRestart);
				}
				return new ObjectRepositoryVersion((ElementVersion)int.MaxValue, Guid.Empty, false);
			}
		}
        
        public void LabelConfig(ObjectBroker broker, string user, string label, ConfigMergeInfo baseLine)
        {
            // The base line is fetched again by its id through this broker, so the label refers to
            // the broker's own instance.
            baseLine = broker.GetObjectById(DataObject.GetObjectId(baseLine)) as ConfigMergeInfo;
            var configLabel = broker[typeof(ConfigLabel)].GetFirst() as ConfigLabel;
            configLabel.Set(user, label, baseLine);
        }

        public ConfigMergeInfo GetCurrentBaseLine(ObjectBroker broker)
        {
            var configLabel = broker[typeof(ConfigLabel)].GetFirst() as ConfigLabel;
            var baseLine = configLabel.BaseLine;
            return baseLine;
        }
        
        public void SetCurrentConfig(string user, ElementVersion version)
        {
            SetCurrentConfigImp(user, version, null);
        }
        
        public void SetCurrentConfig(string user, ElementVersion version, bool forceRestart)
        {
            SetCurrentConfigImp(user, version, forceRestart);
        }
        
        /// <summary>
        /// A null forceRestartValue calls the two-argument Set. The setter of CurrentWorkingVersion
        /// invalidates Current before the commit. After the broker is disposed, the database is
        /// backed up and encrypted again.
        /// </summary>
        private void SetCurrentConfigImp(string user, ElementVersion version, bool? forceRestartValue)
        {
            using (var broker = CreateObjectBroker())
            {
                using (broker.Transaction.Begin())
                {
                    var current = broker[typeof(CurrentConfigVersion)].GetFirst<CurrentConfigVersion>();
                    if (forceRestartValue.HasValue)
                    {
                        current.Set(user, version, forceRestartValue.Value);
                    }
                    else
                    {
                        current.Set(user, version);
                    }
                    this.CurrentWorkingVersion = new ObjectRepositoryVersion(version, current.ActivationId, current.ForceRestart);
                    broker.Transaction.Commit();
                }
            }
            
           
            BackupAndEncryptDatabase();
        }

        /// <summary>
        /// The callback always returns true, so every label version is collected, oldest first.
        /// </summary>
        public ConfigLabel[] GetConfigLabelHistory()
        {
            var labels = new List<ConfigLabel>();
            GetConfigLabelHistory(label =>
            {
                labels.Add(label);
                return true;
            }, true);
            return labels.ToArray();
        }
        
        /// <summary>
        /// Takes the history of the first ConfigLabel and reads that label at each listed version
        /// through a second broker. It stops as soon as the callback returns false. Versions at
        /// which the label is not found are skipped.
        /// </summary>
        public void GetConfigLabelHistory(ConfigLabelReadDelegate labelRead, bool ascending)
        {
            using (var broker = CreateObjectBroker())
            {
                using (broker.Transaction.Begin())
                {
                    var latest = broker[typeof(ConfigLabel)].GetFirst() as ConfigLabel;
                    if (latest != null)
                    {
                        var labelId = DataObject.GetObjectId(latest);
                        var history = new List<ElementVersion>(broker.GetObjectHistory(latest));
                        if (!ascending)
                        {
                            history.Reverse();
                        }
                        using (var historyBroker = CreateObjectBroker())
                        {
                            foreach (var version in history)
                            {
                                historyBroker.Transaction.WorkingVersion = version;
                                using (historyBroker.Transaction.Begin())
                                {
                                    latest = historyBroker.GetObjectById(labelId) as ConfigLabel;
                                    if (latest != null && !labelRead(new ConfigLabel(latest, version)))
                                    {
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public ConfigLabel GetLatestConfigLabel()
        {
            using (var broker = CreateObjectBroker())
            {
                return GetLatestConfigLabel(broker);
            }
        }
        
        /// <summary>
        /// The last history entry is paired with the label; GetConfigLabelHistory reverses this
        /// list for descending order, so the last entry is taken as the newest. Returns null when
        /// no label exists.
        /// </summary>
        private static ConfigLabel GetLatestConfigLabel(ObjectBroker broker)
        {
            using (broker.Transaction.Begin())
            {
                var configLabel = broker[typeof(ConfigLabel)].GetFirst() as ConfigLabel;
                if (configLabel == null)
                {
                    return null;
                }
                var history = broker.GetObjectHistory(configLabel);
                return new ConfigLabel(configLabel, history[history.Length - 1]);
            }
        }
        
		/// <summary>
		/// Objects whose class is marked for a security check get authorizations for every user
		/// group. Initial event settings are created for every added object.
		/// </summary>
		private void OnLatestAfterObjectAdded(ObjectBroker broker, DataObject newObject)
		{
			DataClassAttribute classAttribute =
			    TypeManager.GetClassAttribute(TypeManager.GetClassCode(newObject.GetType()));
            		
			// If created object is marked to be subject to security CreateAutorization  
			if (classAttribute.SecurityCheck != Secured.None)
			{
				CreateAuthorizations(broker, newObject);
			}

			if (eventDataObjectFilter == null)
			{
				eventDataObjectFilter = new EventDataObjectFilter(broker);
			}
			EventAndAlarmPackage.CreateInitialEventSettings(broker, newObject, eventDataObjectFilter);
		}

		/// <summary>
		/// Walks from the object's type up through its base types, stopping before DataObject, and
		/// collects each distinct package type. Each package implementing IAuthorizationCreator is
		/// instantiated, even through a non-public constructor, and called once per user group.
		/// </summary>
		private void CreateAuthorizations(ObjectBroker broker, DataObject newObject)
		{
			Type dataObjectType = newObject.GetType();
			ArrayList packageTypes = new ArrayList();

			// Iterate over all baseclasses (up to DataObject) and searches for package types.
			do
			{
				Type packageType = TypeManager.GetClassAttribute(TypeManager.GetClassCode(dataObjectType)).Package;
				if (packageType != null && !packageTypes.Contains(packageType))
				{
					packageTypes.Add(packageType);
				}
				dataObjectType = dataObjectType.BaseType;
				
			} while (!(dataObjectType == typeof(DataObject)));

			// Update authorizations in all found packages
			foreach (Type packageType in packageTypes)
			{
				// The interface is looked up by its simple name.
				if (packageType.GetInterface(typeof(ObjectRepository.Packages.UserManagement.IAuthorizationCreator).Name) != null)
				{
				    IAuthorizationCreator packageInstance = null;
					
				    packageInstance = Activator.CreateInstance(packageType, true) as IAuthorizationCreator;
					foreach (UserGroupBaseDataObject group in broker[typeof(UserGroupBaseDataObject)])
					{
						packageInstance.CreateAuthorization(broker, newObject, @group);
					}
				}
			}
		}

		/// <summary>
		/// Uses the lazily built factory and the cached always schedule.
		/// </summary>
		public EventSettingItem GetDefaultEventSetting(EventTypeDataObject eventObject)
		{
			return EventAndAlarmPackage.GetDefaultEventSetting(EventSettingFactory, eventObject, DefaultAlwaysSchedule);
		}
		
		/// <summary>
		/// Closes the storage, writes a new random identifier into the file through shared-access
		/// file storage, and reopens in the finally block even when writing fails. Requires the
		/// local database to be open already.
		/// </summary>
		public void GenerateNewServerId()
		{
			try
			{
				var newId = Guid.NewGuid();

                Logger.InfoFormat("elements file gets a new server id {0} old id {1}", newId.ToString(), localDatabaseManager.StorageManager.Ident.ToString());
			
				localDatabaseManager.StorageManager.Close();
				
				var systemState = new FileStorage(FileStorageAccessEnum.Shared);
				systemState.SetNewStorageId(localDatabaseManager.StorageManager.ConnectionString, newId);
			}
			finally
			{
				localDatabaseManager.StorageManager.Open(localDatabaseManager.StorageManager.ConnectionString);
			}
		}
		
        /// <summary>
        /// Looked up once from Latest and kept; ReloadData does not clear it.
        /// </summary>
        public ScheduleDataObject DefaultAlwaysSchedule
        {
           get
           {
                if(defaultAlwaysSchedule == null)
                {
                    defaultAlwaysSchedule = Latest[typeof(DefaultAlwaysScheduleDataObject)].GetFirst<ScheduleDataObject>();
                }
                return defaultAlwaysSchedule;
            }
        }
        /// <summary>
        /// Supplies the database and synchronization objects directly; since they are non-null,
        /// BackupAndEncryptDatabase uses them instead of creating the named global ones.
        /// </summary>
        internal void SetLocalDatabase(Database database, Mutex requestFileMutex, Semaphore fileAccessSema)
        {
            this.localDatabaseManager = database;
            this.requestBackupFileAccessMutex = requestFileMutex;
            this.lockBackupFileAccessSema = fileAccessSema;
        }


	}
}
