/*
 * Writes non-inactive alarms to a binary file under common application data and restores them at
 * the next Load. Init subscribes to the provider's Alarm event, which only sets a dirty flag, and
 * starts a timer. Each tick saves only when the flag is set and clears it once the save succeeds.
 * Init must run before Save or Load, because both use the provider and list it stores. Load reads
 * the file once, drops alarms whose event type is gone, and adds the rest as Pending. It then
 * deletes the file, moving it to the backup path if loading failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ixdalin.Utilities;
using Ixdalin.Vms.Server.ServerHostPlugins.AlarmService;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using Ixdalin.Vms.Shared.Alarms.AlarmObjects.DataAccess;
using Ixdalin.Vms.Shared.Infrastructure.Timers;
using log4net;
using ObjectRepository;
using ObjectRepository.Types;

namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl.DataAccess
{
    internal sealed class AlarmPersister : IAlarmPersister, IDisposable
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AlarmPersister));

        private readonly IEventManagerLocal eventManagerLocal;
        /// <summary>
        /// Held by the change handler, the periodic check and Save. A change that arrives during a
        /// save therefore waits and sets the flag after it is cleared, so the next tick saves
        /// again.
        /// </summary>
        private readonly object syncSaving = new object();

        private IAlarmProvider alarmProvider;
        private IAlarmList alarmList;
        private readonly IAlarmListSerializer alarmListSerializer;
        private static readonly string AlarmListStorageFile;
        private static readonly string AlarmListStorageBackupFile;
        private readonly Version currentVersion;
        private readonly Guid serverId;
        private readonly SystemThreadingTimer timer;
        private volatile bool alarmListChanged;
        /// <summary>
        /// Read from configuration with a default of 60000. It is used as both the first delay and
        /// the repeat interval.
        /// </summary>
        private readonly int periodicSaveTimeInMilliseconds;
        private static readonly int DefaultPeriodicAlarmSaveTimeInMilliseconds;
        private const string PeriodicSaveAlarmsTimeSpanKey = "PeriodicAlarmSaveTimeInMilliseconds";
        private readonly IObjectBroker currentBroker;

        static AlarmPersister()
        {
            DefaultPeriodicAlarmSaveTimeInMilliseconds = 60000; // 1 minute

            AlarmListStorageFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                @"\Ixdalin\VMS\ServerData\Alarms.bin";

            AlarmListStorageBackupFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                     @"\Ixdalin\VMS\ServerData\Alarms.bak";
        }

        internal AlarmPersister(IEventManagerLocal eventManagerLocal, IAlarmListSerializer alarmListSerializer, IObjectBroker currentBroker)
        {
            this.eventManagerLocal = eventManagerLocal;
            this.alarmListSerializer = alarmListSerializer;
            currentVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            this.currentBroker = currentBroker;
            // The constructor throws InvalidCastException if the broker is not an ObjectBroker.
            serverId = ((ObjectBroker)this.currentBroker).ServerId;
            periodicSaveTimeInMilliseconds = ConfigReader.GetInt(PeriodicSaveAlarmsTimeSpanKey,
                DefaultPeriodicAlarmSaveTimeInMilliseconds);
            // Created stopped. Only Init starts it, so no tick can run before alarmProvider is
            // set.
            timer = new SystemThreadingTimer(OnPeriodicSaveAlarms, null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Uses a serializer built with AlarmSerializerHelper.WhiteListedTypes.
        /// </summary>
        internal AlarmPersister(IEventManagerLocal eventManagerLocal, IObjectBroker currentBroker)
            : this(eventManagerLocal, new AlarmListSerializer(AlarmSerializerHelper.WhiteListedTypes), currentBroker)
        {
        }

        public void Init(IAlarmProvider provider, IAlarmList alarmlist)
        {
            alarmProvider = provider;
            alarmList = alarmlist;
            alarmProvider.Alarm += OnAlarmChanged;
            // Starting the timer here means saving begins only after provider and list are known.
            timer.Change(periodicSaveTimeInMilliseconds, periodicSaveTimeInMilliseconds);
        }

        public void Load()
        {
            // With no file there is nothing to restore, and the alarm list is left as it is.
            if (!File.Exists(AlarmListStorageFile))
            {
                return;
            }

            bool loadResult;
            using (var fileStream = File.Open(AlarmListStorageFile, FileMode.Open))
            {
                loadResult = Load(fileStream);
            }

            // The file is removed after every load. After a failure it is moved to the backup
            // path, replacing an older backup, so the next Load does not read it again.
            DeleteStorageFile(/* create backup? */ !loadResult);
        }

        /// <summary>
        /// Returns true whether or not anything was written, including when there are no active
        /// alarms. It returns false only after a non-critical exception, which is logged.
        /// </summary>
        public bool Save()
        {
            bool result;
            try
            {
                lock (syncSaving)
                {
                    // Serializing into memory first means a failing serializer leaves the existing
                    // file intact. The file is truncated by FileMode.Create only once
                    // serialization has succeeded.
                    using (var memoryStream = new MemoryStream())
                    {
                        if (Save(memoryStream))
                        {
                            StoreToFile(memoryStream);
                        }
                    }
                    result = true;
                }
            }
            catch (Exception ex)
            {
                if (ExceptionHandler.IsCritical(ex))
                {
                    throw;
                }

                Logger.ErrorFormat("Saving alarms to file '{0}' failed with following exception: {1}", AlarmListStorageFile, ex);
                result = false;
            }

            return result;
        }

        private static void StoreToFile(MemoryStream stream)
        {
            using (var fileStream = File.Open(AlarmListStorageFile, FileMode.Create))
            {
                stream.Position = 0;
                stream.CopyTo(fileStream);
                // Passing true also flushes operating-system buffers to disk, not just the
                // stream's own buffer.
                fileStream.Flush(/* flushToDisk: */ true);
            }
        }

        /// <summary>
        /// Example: with three alarms of which two are Inactive, one alarm is written and true is
        /// returned. With no active alarms, any existing file is deleted and false is returned, so
        /// a later Load cannot restore alarms that are no longer active.
        /// </summary>
        internal bool Save(Stream stream)
        {
            var actualAlarms =
                alarmProvider.Alarms.Where(o => o.State != AlarmState.Inactive).ToList();
            if (actualAlarms.Count == 0)
            {
                if (File.Exists(AlarmListStorageFile))
                {
                    DeleteStorageFile(/* create backup? */ false);
                }
                return false;
            }

            alarmListSerializer.Write(stream, actualAlarms, currentVersion, serverId);
            Logger.InfoFormat("Persisted {0} alarms.", actualAlarms.Count);

            return true;
        }

        /// <summary>
        /// The current version and server id are handed to the serializer for the read. Any
        /// non-critical failure returns false, including failures during verification or while
        /// adding alarms. Alarms already added to the list stay there.
        /// </summary>
        internal bool Load(Stream stream)
        {
            try
            {
                var alarms = alarmListSerializer.Read(stream, currentVersion, serverId);

                Logger.InfoFormat("Loaded {0} alarms.", alarms.Count);

                VerifyDeserializedAlarms(alarms);
                AddLoadedAlarmsToAlarmList(alarms);
                return true;
            }
            catch (System.Security.SecurityException)
            {
                Logger.ErrorFormat("Loading alarms from file '{0}' failed because authenticity of the file could not be verified.", AlarmListStorageFile);
                // A SecurityException, reported as a failed authenticity check, raises a different
                // system error than other failures.
                eventManagerLocal.SendSystemError(Resources.InvalidAlarmListFile);
            }
            catch (Exception ex)
            {
                if (ExceptionHandler.IsCritical(ex))
                {
                    throw;
                }

                Logger.ErrorFormat("Loading alarms from file '{0}' failed with following exception: {1}", AlarmListStorageFile, ex);
                eventManagerLocal.SendSystemError(Resources.FailureLoadingAlarmList);
            }

            return false;
        }

        private void VerifyDeserializedAlarms(List<IAlarm> deserializedAlarmList)
        {
            // RemoveAll filters the list in place, so the caller's list holds only the kept alarms
            // afterwards.
            var removedAlarmsCount = deserializedAlarmList.RemoveAll(alarm => HasInvalidEventTypeDataObject(alarm));
            if (removedAlarmsCount > 0)
            {
                Logger.InfoFormat("Removed {0} alarms after loading alarms from file ({1} alarms remained).",
                    removedAlarmsCount, deserializedAlarmList.Count);
            }
        }

        private bool HasInvalidEventTypeDataObject(IAlarm alarm)
        {
            if (alarm.TriggeringEvent == null)
            {
                Logger.WarnFormat("Persisted alarm '{0}' is invalid (because it has no triggering event) and will be removed.", alarm.DisplayName);
                return true;
            }

            // An alarm is dropped when its event type id no longer resolves to an object in the
            // broker.
            if (currentBroker.GetObjectById(alarm.TriggeringEvent.EventTypeId) == null)
            {
                Logger.WarnFormat("Persisted alarm '{0}' is invalid and will be removed because the associated " +
                                  "EventTypeDataObject '{1}' no longer exists (event '{2}' triggered by device '{3}')",
                                  alarm.DisplayName, alarm.TriggeringEvent.EventTypeIdString, alarm.TriggeringEvent.Name,
                                 (alarm.TriggeringEvent.Device == null ? "<no device>" : alarm.TriggeringEvent.Device.Name ?? "<null>"));
                return true;
            }

            return false;
        }


        private static void DeleteStorageFile(bool createBackup)
        {
            try
            {
                // The old backup is deleted first because File.Move throws when the target exists.
                if (createBackup)
                {
                    Logger.InfoFormat("Creating a backup of the file '{0}' as '{1}'", AlarmListStorageFile, AlarmListStorageBackupFile);
                    File.Delete(AlarmListStorageBackupFile);
                    File.Move(AlarmListStorageFile, AlarmListStorageBackupFile);
                }
                // After a successful move this path no longer exists, and File.Delete does not
                // throw for a missing file.
                File.Delete(AlarmListStorageFile);
            }
            catch (Exception ex)
            {
                if (ExceptionHandler.IsCritical(ex))
                {
                    throw;
                }

                // Non-critical errors are only logged, so the file may remain and be read again by
                // a later Load.
                Logger.ErrorFormat("Deleting file '{0}' failed with following exception: {1}", AlarmListStorageFile, ex);
            }
        }

        /// <summary>
        /// Alarms without a setting item are dropped. All others are forced to Pending before being
        /// added, whatever state they were saved in.
        /// </summary>
        private void AddLoadedAlarmsToAlarmList(List<IAlarm> deserializedAlarmList)
        {
            foreach (var alarm in deserializedAlarmList)
            {
                if (alarm.AlarmSettingItem != null)
                {
                    if (alarm.State != AlarmState.Pending)
                    {
                        alarm.State = AlarmState.Pending;
                    }
                    alarmList.Add(alarm);
                }
                else
                {
                    Logger.InfoFormat("Dropped alarm '{0}' because it contains no alarm setting item or triggering event", alarm.DisplayName ?? "<null>");
                }
            }
        }

        /// <summary>
        /// Any alarm event marks the list as changed; the alarm passed in is not inspected.
        /// </summary>
        private void OnAlarmChanged(IAlarm obj)
        {
            lock (syncSaving)
            {
                alarmListChanged = true;
            }
        }

        /// <summary>
        /// Runs on the timer's callback thread. Save takes syncSaving again, which works because
        /// Monitor locks are reentrant. The flag is cleared only when Save returns true, so a
        /// failed save is retried on the next tick.
        /// </summary>
        private void OnPeriodicSaveAlarms(object state)
        {
            lock (syncSaving)
            {
                if (!alarmListChanged)
                {
                    return;
                }

                if (Save())
                {
                    alarmListChanged = false;
                }
            }
        }

        /// <summary>
        /// Stops the periodic save but does not save pending changes.
        /// </summary>
        public void Dispose()
        {
            timer?.Dispose();
        }
    }

    /// <summary>
    /// Supplies the list of types passed to AlarmListSerializer by the two-argument constructor.
    /// </summary>
    internal static class AlarmSerializerHelper
    {
        /// <summary>
        /// GenericEqualityComparer`1 is not public, so it is looked up by name from the assembly
        /// that defines List&lt;&gt;.
        /// </summary>
        private static readonly Type[] FrameworkTypes = {
            typeof(Guid),
            typeof(string),
            typeof(Uri),
            typeof(object),
            typeof(DateTime),
            typeof(System.Collections.ArrayList),
            typeof(List<>),
            typeof(IList<>),
            typeof(Dictionary<,>),
            typeof(KeyValuePair<,>),
            typeof(List<>).Assembly.GetType("System.Collections.Generic.GenericEqualityComparer`1")
        };

        private static readonly Type[] GartevoAlarmsRelatedTypes = {
            typeof(ObjectId),
            typeof(ElementId),
            typeof(ObjectRepository.Types.TypeCode),
            typeof(IAlarm),
            typeof(Alarm),
            typeof(AlarmState),
            typeof(Ixdalin.Vms.Shared.Events.EventObjects.Event),
            typeof(Ixdalin.Vms.Shared.Events.EventObjects.StateChangedEvent),
            typeof(Ixdalin.Vms.Shared.Events.EventObjects.MetaDataEvent)
        };

        /// <summary>
        /// The application types come first, followed by the framework types.
        /// </summary>
        public static Type[] WhiteListedTypes { get; } = GartevoAlarmsRelatedTypes.Concat(FrameworkTypes).ToArray();
    }
}
