/*
 * Caches alarm descriptors in a list whose positions serve as their keys, so reading a descriptor
 * by key is an index read. Two maps resolve an alarm to a key: one by alarm id for alarms carried
 * over from the previous configuration, checked first, and one by the pair of alarm setting item
 * id and triggering device id. The expected order is SaveAlarmIdsOfPreviousConfiguration, then
 * Invalidate. The rebuild first keeps and renumbers the descriptors of saved alarms that still
 * exist, then clears the pair map and appends a descriptor for each alarm action of each event
 * signature in the device index. TryCreateAlarmDescriptor appends further descriptors on demand,
 * and one lock object guards the state, relying on C# locks being reentrant when private helpers
 * lock again on the same thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.Config;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Utilities;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Events;
using Ixdalin.Vms.Backend.CentralServer.Shared.DevicePluginInterfaces.Index;
using Ixdalin.Vms.Backend.CentralServer.WcfServices.EventsAndStatesService.Cache;
using Ixdalin.Vms.Server.ServerHostPlugins.AlarmService;
using Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using Ixdalin.Vms.Shared.Events.EventInterfaces;
using Ixdalin.Vms.Shared.WebServices.Contracts.AlarmService;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.AlarmService.Cache
{
    internal partial class AlarmServiceCache : IAlarmServiceCache, IAlarmSettingsProvider
    {
        /// <summary>
        /// Static, so shared by every instance; it throttles the warning in
        /// TryGetAlarmSettingIdByDescriptorKey.
        /// </summary>
        private static readonly TraceAccumulator TraceAccumulator = new TraceAccumulator();
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AlarmServiceCache));

        private readonly IDeviceIndex deviceIndex;
        private readonly IEventsAndStatesInfoCache eventsAndStatesInfoCache;
        private readonly object syncRoot = new object();
        /// <summary>
        /// Invariant: each descriptor's Key equals its index here. New entries take Count as their
        /// key before being added, and the rebuild renumbers kept entries to 0..n-1.
        /// </summary>
        private IList<AlarmDescriptor> alarmDescriptors;
        /// <summary>
        /// Maps a (setting item id, device id) pair to a key in alarmDescriptors; the first
        /// descriptor for a pair wins and later ones for that pair are never mapped.
        /// </summary>
        private readonly IDictionary<AlarmDescriptorKeyId, int> alarmSettingAndDeviceId2Key;
        /// <summary>
        /// Maps the ids of alarms kept by the last rebuild to their renumbered keys; each
        /// Invalidate replaces the whole dictionary.
        /// </summary>
        private IDictionary<Guid, int> alarmId2KeyFromPreviousConfig;
        /// <summary>
        /// Filled by SaveAlarmIdsOfPreviousConfiguration and emptied by the next rebuild, so a
        /// second Invalidate without a new save keeps no old descriptors.
        /// </summary>
        private HashSet<Guid> alarmsFromPreviousConfig;

        /// <summary>
        /// The cache starts empty and holds nothing until Invalidate runs.
        /// </summary>
        private AlarmServiceCache(IDeviceIndex deviceIndex, IEventsAndStatesInfoCache eventsAndStatesInfoCache)
        {
            this.deviceIndex = deviceIndex;
            this.eventsAndStatesInfoCache = eventsAndStatesInfoCache;
            alarmDescriptors = new List<AlarmDescriptor>();
            alarmSettingAndDeviceId2Key = new Dictionary<AlarmDescriptorKeyId, int>();
            alarmId2KeyFromPreviousConfig = new Dictionary<Guid, int>();
            alarmsFromPreviousConfig = new HashSet<Guid>();
        }

        /// <summary>
        /// Rebuilds rather than empties, and the whole rebuild runs under the lock, so readers
        /// never see a partly built list.
        /// </summary>
        public void Invalidate()
        {
            lock (syncRoot)
            {
                CreateAlarmDataCache();
            }
        }

        public void SaveAlarmIdsOfPreviousConfiguration()
        {
            lock (syncRoot)
            {
                var alarmProvider = ServiceProvider.GetObject<IAlarmProvider>();
                // The next Invalidate keeps descriptors only for alarms that are both in this
                // snapshot and still returned by the provider at that time.
                alarmsFromPreviousConfig = new HashSet<Guid>(alarmProvider.Alarms.Select(a => a.Id));
            }
        }

        public bool TryLookupAlarmDescriptor(IAlarm alarm, out AlarmDescriptor alarmDescriptor)
        {
            lock (syncRoot)
            {
                if (alarm == null)
                {
                    throw new ArgumentNullException("alarm");
                }

                int alarmDescriptorKey;

                // An alarm kept from the previous configuration resolves to its kept descriptor,
                // even if its setting and device pair now maps to a newly built one.
                if (alarmId2KeyFromPreviousConfig.TryGetValue(alarm.Id, out alarmDescriptorKey))
                {
                    return TryGetAlarmDescriptor(alarmDescriptorKey, out alarmDescriptor);
                }
                 
                // A missing setting item or device falls back to Guid.Empty, which normally misses
                // in the pair map.
                var alarmSettingItemId = alarm.AlarmSettingItem != null ? alarm.AlarmSettingItem.Id : Guid.Empty;
                var deviceId = (alarm.TriggeringEvent != null && alarm.TriggeringEvent.Device != null)
                    ? alarm.TriggeringEvent.Device.Id
                    : Guid.Empty;
                        
                return TryLookupAlarmDescriptor(new AlarmDescriptorKeyId(alarmSettingItemId, deviceId), out alarmDescriptor);
            }
        }
        
        private bool TryLookupAlarmDescriptor(AlarmDescriptorKeyId alarmSettingsItemId, out AlarmDescriptor alarmDescriptor)
        {
            lock (syncRoot)
            {
                int alarmDescriptorKey;

                if (alarmSettingAndDeviceId2Key.TryGetValue(alarmSettingsItemId, out alarmDescriptorKey))
                {
                    return TryGetAlarmDescriptor(alarmDescriptorKey, out alarmDescriptor);
                }

                alarmDescriptor = null;
                return false;
            }
        }

        public bool TryGetAlarmDescriptor(int key, out AlarmDescriptor alarmDescriptor)
        {
            lock (syncRoot)
            {
                // ElementAtOrDefault returns null for any key outside 0..Count-1, negatives
                // included, so an invalid key just reports false.
                alarmDescriptor = alarmDescriptors.ElementAtOrDefault(key);
                return alarmDescriptor != null;
            }
        }

        public IEnumerable<AlarmDescriptor> LookupAlarmData(int from, int to, out int totalCount)
        {
            lock (syncRoot)
            {
                // totalCount is the size of the whole list, so it can exceed the number of items
                // returned for the page.
                totalCount = alarmDescriptors.Count;
                // The to index is exclusive. Example: from 10, to 20 returns up to 10 items. The
                // page is copied while the lock is held.
                return alarmDescriptors.Skip(from).Take(to - from).ToList();
            }
        }

        public TypedState ConvertEventState(Guid eventTypeId, object stateValue)
        {
            return eventsAndStatesInfoCache.GetTypedState(eventTypeId, stateValue);
        }

        public SignalEventType ConvertSignalEventType(Guid signalEventTypeId)
        {
            SignalEventType? signalEventType;

            // Falls back to Unknown when the events cache has no contract for the id or the
            // contract carries no signal event type.
            if (eventsAndStatesInfoCache.GetEventContractByEventTypeId(signalEventTypeId, out signalEventType, out _)
                && signalEventType.HasValue)
            {
                return signalEventType.Value;
            }

            return SignalEventType.Unknown;
        }

        /// <summary>
        /// A null alarm yields null here, whereas TryLookupAlarmDescriptor throws for it.
        /// </summary>
        public AlarmDescriptor TryCreateAlarmDescriptor(IAlarm alarm)
        {
            if (alarm == null)
            {
                return null;
            }

            AlarmDescriptor result = null;

            lock (syncRoot)
            {
                // Only the first event signature that matches the triggering event is used: both
                // breaks below stop the loop whether or not creation succeeded, and no match
                // leaves result null.
                foreach (var eventSignature in deviceIndex.EventActions.Keys)
                {
                    if (MatchesTriggeringEvent(eventSignature, alarm.TriggeringEvent))
                    {
                        // The key is read before Add so that Key stays equal to the list index.
                        var newAlarmDescriptorKey = alarmDescriptors.Count;
                        var alarmSettingItem = (AlarmSettingItem)alarm.AlarmSettingItem;
                        
                        result = CreateAlarmDescriptor(newAlarmDescriptorKey, alarmSettingItem, eventSignature.Event,
                            eventSignature.EventState, alarm.TriggeringEvent.Device.Id,
                            alarm.TriggeringEvent.Device.Name);
                        var alarmId = new AlarmDescriptorKeyId(alarmSettingItem.Id, alarm.TriggeringEvent.Device.Id);
                        if (result == null)
                        {
                            Logger.ErrorFormat(
                                "Creating an alarm desriptor for alarm '{0}' (triggered by event '{1}' of device '{2}') failed! The alarm will not be visible in an Operator Client application",
                                alarm.DisplayName, eventSignature.Event.EventType.EventTypeId,
                                alarm.TriggeringEvent.Device.Name);
                        }
                        else
                        {
                            alarmDescriptors.Add(result);
                            // When the pair is already mapped, the new descriptor stays in the
                            // list and is returned, but the map keeps pointing at the earlier key.
                            if (alarmSettingAndDeviceId2Key.ContainsKey(alarmId))
                            {
                                break;
                            }

                            alarmSettingAndDeviceId2Key.Add(alarmId, newAlarmDescriptorKey);
                        }

                        break;
                    }
                }
            }

            return result;
        }

        private static bool MatchesTriggeringEvent(EventSignature eventSignature, IEvent triggeringEvent)
        {
            // Event types are compared as strings. For a state-changed event the new state's
            // ToString must also equal the signature's state, while any other event matches on
            // type alone.
            if (triggeringEvent.EventTypeIdString != eventSignature.Event.EventType.EventTypeId)
            {
                return false;
            }
            
            if (triggeringEvent is IStateChangedEvent stateChangedEvent
                && (stateChangedEvent.NewState.ToString() != eventSignature.EventState))
            {
                return false;
            }

            return true;
        }

        private void CreateAlarmDataCache()
        {
            // Must run while alarmSettingAndDeviceId2Key and alarmDescriptors still describe the
            // old configuration, because the carried-over lookups go through them. Clearing the
            // map first would lose those descriptors.
            StoreAlarmDescriptorsForOldAlarms();

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Creating alarm data cache ({0} event signatures defined, {1} alarm descriptors currently cached).",
                    deviceIndex.EventActions.Keys.Count, alarmDescriptors.Count);
            }

            // Only the pair map starts from scratch. alarmDescriptors now holds the kept entries,
            // and new ones are appended after them; for example, with kept keys 0 and 1 the first
            // new descriptor gets key 2.
            alarmSettingAndDeviceId2Key.Clear();

            foreach (var eventSignature in deviceIndex.EventActions.Keys)
            {
                foreach (var alarmSettingItem in deviceIndex.EventActions[eventSignature].Where(eventAction=>eventAction is AlarmAction).Select(eventAction=>((AlarmAction)eventAction).AlarmSetting))
                {

                    var newAlarmDescriptorKey = alarmDescriptors.Count;
                    var alarmDescriptor = CreateAlarmDescriptor(newAlarmDescriptorKey, alarmSettingItem,
                        eventSignature.Event, eventSignature.EventState, eventSignature.Device.Id,
                        eventSignature.Device.Name);
                    var alarmId = new AlarmDescriptorKeyId(alarmSettingItem.Id, eventSignature.Device.Id);
                    if (alarmDescriptor == null)
                    {
                        var eventType = eventSignature.Event != null && eventSignature.Event.EventType != null
                    ? eventSignature.Event.EventType.EventTypeId
                    : "<null>";

                        Logger.ErrorFormat("Could not create AlarmDescriptor for AlarmSettingItem \"{0}\", event {1}/{2}", alarmSettingItem.Title,
                            eventType ?? "<null>", eventSignature.EventState);
                        continue;
                    }

                    // A pair that is already mapped keeps its first descriptor. The later one is
                    // never added, so Count and the next key stay unchanged.
                    if (alarmSettingAndDeviceId2Key.ContainsKey(alarmId))
                    {
                        Logger.DebugFormat("Two AlarmSettingItems with same Id, Title \"{0}\" (Id {1}) ignored.", 
                            alarmSettingItem.Title, alarmSettingItem.Id);
                        continue;
                    }

                    alarmDescriptors.Add(alarmDescriptor);
                    alarmSettingAndDeviceId2Key.Add(alarmId, newAlarmDescriptorKey);
                }
            }

            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("{0} total alarm descriptors cached", alarmDescriptors.Count);
            }
        }

        private void StoreAlarmDescriptorsForOldAlarms()
        {
            IList<AlarmDescriptor> newAlarmDescriptors = new List<AlarmDescriptor>();
            var newAlarmId2KeyFromPreviousConfig = new Dictionary<Guid, int>();
            // Maps an old key to its new key so alarms that shared one old descriptor still share
            // one kept entry. Example: alarms A and B both resolve to old key 7; A adds it as new
            // key 0 and B reuses 0.
            var key2KeyFromPreviousConfig = new Dictionary<int, int>();
            var alarmProvider = ServiceProvider.GetObject<IAlarmProvider>();

            foreach (var alarm in alarmProvider.Alarms)
            {
                AlarmDescriptor alarmDescriptor;
                // TryLookupAlarmDescriptor takes syncRoot again; this works because Invalidate
                // already holds it on the same thread.
                if (alarmsFromPreviousConfig.Contains(alarm.Id) && TryLookupAlarmDescriptor(alarm, out alarmDescriptor))
                {
                    // If an alarm id appears twice, the first occurrence keeps its mapping.
                    if (newAlarmId2KeyFromPreviousConfig.ContainsKey(alarm.Id))
                    {
                        Logger.ErrorFormat(
                            "Two Alarms with same Id, Title \"{0}\" (Id {1}) ignored.",
                            alarm.AlarmSettingItem.Title ?? "<null>", alarm.Id);
                        continue;
                    }

                    int newAlarmDescriptorKey;
                    if (!key2KeyFromPreviousConfig.TryGetValue(alarmDescriptor.Key, out newAlarmDescriptorKey))
                    {
                        newAlarmDescriptorKey = newAlarmDescriptors.Count;
                        newAlarmDescriptors.Add(alarmDescriptor);
                        key2KeyFromPreviousConfig.Add(alarmDescriptor.Key, newAlarmDescriptorKey);
                    }

                    newAlarmId2KeyFromPreviousConfig.Add(alarm.Id, newAlarmDescriptorKey);
                }
            }

            // Sets Key on the same descriptor objects, so each now matches its position in the
            // new, compact list.
            for (var i = 0; i < newAlarmDescriptors.Count; i++)
            {
                newAlarmDescriptors[i].Key = i;
            }

            alarmsFromPreviousConfig.Clear();
            // After the pair map is cleared, the kept alarms are reachable only through this
            // dictionary.
            alarmId2KeyFromPreviousConfig = newAlarmId2KeyFromPreviousConfig;
            alarmDescriptors = newAlarmDescriptors;
        }

        private static PanoramicCameraPosition GetPanoramicPosition(IAlarmSettingItem alarmSettingItem,
            AlarmCameoDataObject alarmCameo)
        {
            var cameraDataObjectId = alarmCameo.CameoObject.DataObjectId;

            // Returns null when there are no camera settings or none for the cameo's camera,
            // matched by DataObjectId.
            var alarmCameraItem = alarmSettingItem.AlarmCameraSettings?.FirstOrDefault(s =>
                s.Camera.DataObjectId.Equals(cameraDataObjectId));
            if (alarmCameraItem == null)
            {
                return null;
            }

            // SingleOrDefault gives null when no position has the preset number and throws
            // InvalidOperationException when several do.
            var predefinedPosition =
                alarmCameraItem.Camera.PredefinedPositions?.SingleOrDefault(p =>
                    p.PosNr == alarmCameo.PanoramicCameraPresetNumber);

            if (predefinedPosition?.DewarperState == null)
            {
                return null;
            }

            // The view mode goes through ConvertToPanoramicViewMode, which throws for unmapped
            // modes, and is stored as int.
            return new PanoramicCameraPosition
            {
                AngleOfView = predefinedPosition.DewarperState.AngleOfView,
                PanAngle = predefinedPosition.DewarperState.PanAngle,
                TiltAngle = predefinedPosition.DewarperState.TiltAngle,
                ViewMode = (int)ConvertToPanoramicViewMode(predefinedPosition.DewarperState.ViewMode)
            };
        }

        private static AlarmCameraOption[] GetCameras(IAlarmSettingItem alarmSettingItem)
        {
            // Returns null, not an empty array, when AlarmCameraSettings is null, and -1 marks a
            // missing aux command or predefined position. Recording false gives None whatever
            // ProtectRecording says; Recording with ProtectRecording gives Protected, otherwise
            // Alarm.
            return alarmSettingItem.AlarmCameraSettings?.Select(alarmCameraItem => new AlarmCameraOption
            {
                CameraId = alarmCameraItem.Camera.DataObjectId,
                AuxCommandId = alarmCameraItem.AuxCommand?.Number ?? -1,
                PredefinedPositionIndex = alarmCameraItem.PredefinedPosition?.PosNr ?? -1,
                AlarmRecordingMode = alarmCameraItem.Recording ? alarmCameraItem.ProtectRecording ? AlarmRecordingMode.Protected : AlarmRecordingMode.Alarm : AlarmRecordingMode.None,
            }).ToArray();
        }

        private static AlarmCameoDisplayable[] GetAlarmCameoCameras(IAlarmSettingItem alarmSettingItem)
        {
            var alarmCameoCameras = new List<AlarmCameoDisplayable>();
            var alarmCameoCameraCount = 0;

            // Checks cameo slots 0 to 4. Empty slots get a null placeholder, so each entry's array
            // position equals its Index.
            for (var idx = 0; idx < 5; idx++)
            {
                var alarmCameo = alarmSettingItem.GetAlarmCameo(idx);
                if (alarmCameo != null)
                {
                    alarmCameoCameras.Add(new AlarmCameoDisplayable
                    {
                        Index = idx,
                        IdOfDisplayable = alarmCameo.CameoObject.DataObjectId,
                        ContentType = GetAlarmDisplayableContentType(alarmCameo),
                        ShowMode = alarmCameo.CameoAction,
                        PanoramicPosition = GetPanoramicPosition(alarmSettingItem, alarmCameo)
                    });
                    // Records the length up to the last filled slot so trailing placeholders are
                    // cut. Example: cameos in slots 0 and 2 give [c0, null, c2, null, null], count
                    // 3, result [c0, null, c2]; no cameos at all gives an empty array.
                    alarmCameoCameraCount = alarmCameoCameras.Count;
                }
                else
                {
                    alarmCameoCameras.Add(null);
                }
            }

            return alarmCameoCameras.Take(alarmCameoCameraCount).ToArray();
        }

        private static AlarmDisplayableContentType GetAlarmDisplayableContentType(AlarmCameoDataObject alarmCameoDataObject)
        {
            var alarmDisplayableContentType = AlarmDisplayableContentType.Unknown;
            if (alarmCameoDataObject != null)
            {
                // A cameo whose CameoObject is null fails the type test and counts as
                // AllOtherCameos; only a null cameo gives Unknown.
                if (alarmCameoDataObject.CameoObject is IConfigurableCamera)
                {
                    alarmDisplayableContentType = AlarmDisplayableContentType.Camera;
                }
                else
                {
                    alarmDisplayableContentType = AlarmDisplayableContentType.AllOtherCameos;
                }
            }

            return alarmDisplayableContentType;
        }

        public bool TryGetAlarmSettingIdByDescriptorKey(int key, out Guid id)
        {
            lock (syncRoot)
            {
                // Searches the pair map's values linearly. Keys mapped only by alarm id (the kept
                // descriptors) are not found here. The same holds for a descriptor that
                // TryCreateAlarmDescriptor appended for an already mapped pair, so those keys
                // report false.
                if (key <= alarmDescriptors.Count)
                {
                    foreach (var pair in alarmSettingAndDeviceId2Key)
                    {
                        if (pair.Value == key)
                        {
                            id = pair.Key.AlarmSettingsItemId;
                            return true;
                        }
                    }
                }

                int count;
                // The warning is written only when AccumulateTrace returns false for this name and
                // its one-minute window, and the count it reports goes into the message.
                if (!TraceAccumulator.AccumulateTrace("TryGetAlarmSettingIdByDescriptorKey", TimeSpan.FromMinutes(1),
                    out count))
                {
                    Logger.WarnFormat("No data available for the given AlarmDescriptor key (occured {0} times since last trace)", count);
                }

                id = Guid.Empty;
                return false;
            }
        }

        /// <summary>
        /// Maps each named mode to its counterpart; any other value throws
        /// ArgumentOutOfRangeException, which propagates out of GetPanoramicPosition.
        /// </summary>
        private static PanoramicViewMode ConvertToPanoramicViewMode(PanoramicCameraViewMode viewMode)
        {
            switch (viewMode)
            {
                case PanoramicCameraViewMode.Ceiling:
                    return PanoramicViewMode.Ceiling;
                case PanoramicCameraViewMode.Wall:
                    return PanoramicViewMode.Wall;
                case PanoramicCameraViewMode.TwoPPlusOne:
                    return PanoramicViewMode.TwoPPlusOne;
                case PanoramicCameraViewMode.OnePP:
                    return PanoramicViewMode.OnePP;
                default:
                    throw new ArgumentOutOfRangeException(nameof(viewMode), viewMode, null);
            }
        }
    }
}
