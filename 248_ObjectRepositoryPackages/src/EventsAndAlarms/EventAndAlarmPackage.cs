/*
 * Installs, upgrades and maintains the event tree held by an object broker: event types under one
 * root node, their state conditions, the event settings they share, and the mappings that tie
 * devices to state conditions. Upgrade is a chain of migration steps picked by major version; each
 * listed step returns true unless it throws. A group of static helpers creates device mappings and
 * initial settings when devices or state conditions appear, using a per-type cache of applicable
 * state conditions and a table of alarm triggers. Before building a new EventSettingItem, the code
 * usually searches the broker for one with the same schedules and scriptlet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using log4net;
using ObjectRepository.Types;
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.EventsAndAlarms.SettingFactory;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Packages.MalfunctionRelay;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Nrv;
using ObjectRepository.Packages.Resources.Events;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.Vms;
using TypeCode = ObjectRepository.Types.TypeCode;
using EventResources = ObjectRepository.Packages.Resources.Events.Resources;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    ///<summary>This data package builds up the default event tree, it is used to initialize the event tree in
    ///a default user configuration.</summary>
    [DataPackage(MajorVersion = 40, MinorVersion = 0)]
    public class EventAndAlarmPackage : IAuthorizationCreator, IDataPackage
    {
        /// <summary>
        /// Shared by the instance migration steps and the static helpers. Several debug calls below
        /// are wrapped in IsDebugEnabled, so their long argument lists are not evaluated when debug
        /// logging is off.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(EventAndAlarmPackage));

        /// <summary>
        /// Creates the root of the event tree on a fresh install. Exists() is checked first, so
        /// calling Install on a broker that already holds a root leaves it untouched and never adds
        /// a second one. The root gets its display name from the resource class and no children
        /// here.
        /// </summary>
        public void Install(ObjectBroker broker)
        {
            if (!broker[typeof(EventTreeRootNodeDataObject)].Exists())
            {
                EventTreeRootNodeDataObject eventTreeRootNodeDataObject = new EventTreeRootNodeDataObject();
                eventTreeRootNodeDataObject.DisplayName = Res.EventTreeRootName;
                broker.Add(eventTreeRootNodeDataObject);
            }
        }

        public bool Upgrade(MigrationHelper helper, int majorVersion)
        {
            // Each case is one migration step, numbered by major version. Returning true marks the
            // step as handled, and a number without a case falls through to the final return
            // false. The highest case, 40, equals the MajorVersion on the DataPackage attribute.
            // Steps 4, 16 and 21 change nothing but still report success.
            switch (majorVersion)
            {
                // The three checks are independent, so one EventTypeDataObject can have its
                // Description, Name and MemberName rewritten in the same pass. A value that does
                // not match exactly is left as it is.
                case 3:
                    {
                        // Change Value of IsActive, since this is no longer a boolean value
                        foreach (EventTypeDataObject eventType in helper.Broker[typeof(EventTypeDataObject)])
                        {
                            if (eventType.Description.Equals(@"IsActive/Ixdalin.Vms.Server.ScheduleDevice"))
                            {
                                eventType.Description = @"ScheduleState/Ixdalin.Vms.Server.ScheduleDevice";
                            }

                            if (eventType.Name == "IsActive")
                            {
                                eventType.Name = "ScheduleState";
                            }

                            if (eventType.MemberName == "IsActive")
                            {
                                eventType.MemberName = "ScheduleState";
                            }
                        }

                        return true;
                    }

                case 4:
                    {
                        return true;
                    }

                // Setting MethodId to Guid.Empty and ReferencedScriptlet to null detaches every
                // scriptlet from its script method and every event setting from its scriptlet.
                // Nothing is deleted; only the links are reset.
                case 5:
                    {
                        // Remove Old Script Method and add new id because of new scripting system
                        foreach (ScriptletObject scriptlet in helper.Broker[typeof(ScriptletObject)])
                        {
                            scriptlet.MethodId = Guid.Empty;
                        }

                        // Remove Old ScriptObject references
                        foreach (EventSettingItem settings in helper.Broker[typeof(EventSettingItem)])
                        {
                            settings.ReferencedScriptlet = null;
                        }

                        return true;
                    }

                // Only one exact Description is matched. When it matches, the description, the
                // data object type name and the device type name are rewritten together, so the
                // three strings of that event type all name the renamed input device.
                case 6:
                    {
                        foreach (EventTypeDataObject eventType in helper.Broker[typeof (EventTypeDataObject)])
                        {
                            //POS Bridge Device is taken over by Ixdalin.Vms.Server.TextInput from VMS 3.2 onwards. In GARTEVO 4.0 the POS Bridge Device 
                            //is renamed to POS Bridge Input device.
                            if (eventType.Description.Equals("DataInputEvent/Ixdalin.Vms.Server.PosBridge.PosBridgeDevice"))
                            {
                                eventType.Description = "DataInputEvent/Ixdalin.Vms.Server.PosBridge.PosBridgeInputDevice";
                                eventType.DeviceDataObject = "ObjectRepository.Packages.PosBridge.PosBridgeInputDevice, ObjectRepository.Packages.PosBridge";
                                eventType.DeviceType = "Ixdalin.Vms.Server.PosBridge.PosBridgeInputDevice, Ixdalin.Vms.Server.PosBridgeDeviceAdapter";
                            }
                        }
                    
                        return true;
                    }

                // Exact matches on the assembly-qualified DeviceType string. Because of the
                // else-if chain, each event type is rewritten at most once per pass, so a value
                // produced by one branch is never matched again by a later branch in the same
                // iteration. Device types that are not listed keep their value.
                case 7:
                    {
                        foreach (EventTypeDataObject eventType in helper.Broker[typeof(EventTypeDataObject)])
                        {
                            if (eventType.DeviceType.Equals("Ixdalin.Vms.Server.InputDevice, Ixdalin.Vms.Server.NVRAdapter"))
                            {
                                eventType.DeviceType = "Ixdalin.Vms.Server.VcsEncoderInput, Ixdalin.Vms.Server.VcsAdapter";
                            }
                            else if (eventType.DeviceType.Equals("Ixdalin.Vms.Server.RelayDevice, Ixdalin.Vms.Server.NVRAdapter"))
                            {
                                eventType.DeviceType = "Ixdalin.Vms.Server.VcsEncoderRelay, Ixdalin.Vms.Server.VcsAdapter";
                            }
                            else if (eventType.DeviceType.Equals("Ixdalin.Vms.Server.EncoderDevice, Ixdalin.Vms.Server.NVRAdapter"))
                            {
                                eventType.DeviceType = "Ixdalin.Vms.Server.VcsEncoderDevice, Ixdalin.Vms.Server.VcsAdapter";
                            }
                            else if (eventType.DeviceType.Equals("Ixdalin.Vms.Server.VcsInput, Ixdalin.Vms.Server.VcsAdapter"))
                            {
                                eventType.DeviceType = "Ixdalin.Vms.Server.VcsDecoderInput, Ixdalin.Vms.Server.VcsAdapter";
                            }
                            else if (eventType.DeviceType.Equals("Ixdalin.Vms.Server.VcsRelay, Ixdalin.Vms.Server.VcsAdapter"))
                            {
                                eventType.DeviceType = "Ixdalin.Vms.Server.VcsDecoderRelay, Ixdalin.Vms.Server.VcsAdapter";
                            }
                        }

                        return true;
                    }

                // Same kind of exact-match rewrite, for the video device type only.
                case 8:
                    {
                        foreach (EventTypeDataObject eventType in helper.Broker[typeof (EventTypeDataObject)])
                        {
                            if (eventType.DeviceType.Equals("Ixdalin.Vms.Server.VideoDevice, Ixdalin.Vms.Server.NVRAdapter"))
                            {
                                eventType.DeviceType = "Ixdalin.Vms.Server.VcsVideoDevice, Ixdalin.Vms.Server.VcsAdapter";
                            }
                        }

                        return true;
                    }

                // Rebuilds the source of each script. A fresh skeleton with one generated method
                // per scriptlet (by MethodId and DisplayName) comes first, and the complete old
                // source follows as comment lines. The old code stays inside the script for manual
                // porting but no longer runs as code.
                case 9:
                    {
                        foreach (ScriptObject script in helper.Broker[typeof(ScriptObject)])
                        {
                            // Create Code for ScriptCode and ScriptCreateMethod from Migrated ScriptCode
                            StringBuilder methodCode = new StringBuilder();
                            // Method stubs are appended in scriptlet order. A script with no
                            // scriptlets passes an empty method string to GetScript.
                            foreach (ScriptletObject scriptlet in script.Scriptlets)
                            {
                                methodCode.Append(ScriptCode.GetMethod(scriptlet.MethodId, scriptlet.DisplayName,
                                    "Migrate code from below", script.ScriptLanguage, script.ScriptType));
                            }
                            
                            StringBuilder createScriptCode = new StringBuilder();
                            createScriptCode.Append(ScriptCode.GetScript(script.ScriptLanguage, script.ScriptType, methodCode.ToString()));
                            
                            // Add the migrated script as comment
                            StringReader strReader = new StringReader(script.ScriptCode);
                            createScriptCode.Append('\n');
                            // CSharp scripts use a double slash as comment prefix and every other
                            // language uses a single quote. ReadLine strips each line ending, and
                            // every line is rejoined with a bare newline, so CRLF sources come out
                            // with LF endings. Example: the CSharp lines int a; and a++; become //
                            // int a; and // a++;.
                            string commentKeyWord = script.ScriptLanguage == ScriptLanguage.CSharp ? "// " : "' ";
                            string lineOfScriptCode = strReader.ReadLine();
                            while (lineOfScriptCode != null)
                            {
                                createScriptCode.Append(commentKeyWord);
                                createScriptCode.Append(lineOfScriptCode);
                                createScriptCode.Append('\n');
                                lineOfScriptCode = strReader.ReadLine();
                            }

                            script.ScriptCode = createScriptCode.ToString();
                        }

                        return true;
                    }

                // The three assembly file names are added to every script's ReferencedAssemblies
                // unconditionally, without looking at what the collection already holds.
                case 10:
                    {
                        string[] additionalAssemblies = new[] { "log4net.dll", "Ixdalin.Vms.Core.ScriptAttributes.dll", "Ixdalin.Vms.SDK.dll" };
                        foreach (ScriptObject script in helper.Broker[typeof(ScriptObject)])
                        {
                            foreach (string referencedAssembly in additionalAssemblies)
                            {
                                script.ReferencedAssemblies.Add(referencedAssembly);
                            }
                        }
                    
                        return true;
                    }

                case 11:
                    {
                        // GARTEVO wants to have a 0 in front of single digit number event names (e.g. "IvmdMotionDetect 4" should be "IvmdMotionDetect 04").
                        // Otherwise the GARTEVO client won't be able to find the event name if it has more than 9 events created of the same type.
                        // Greater or equal than 10 events created of a specific type don't need any leading 0.

                        const string defaultEventTypePrefix = "IvmdMotionDetect";
                        foreach (EventTypeDataObject eventDataObject in helper.Broker[typeof(EventTypeDataObject)])
                        {
                            if (eventDataObject.MemberName.StartsWith(defaultEventTypePrefix))
                            {
                                // The suffix is everything after the prefix and must parse as an
                                // integer, otherwise Int32.Parse throws and the step fails.
                                // Example: MemberName IvmdMotionDetect4 gives suffix 4 and index
                                // 4, so a display name ending in 4 gets 04. IvmdMotionDetect12
                                // gives index 12, and nothing changes.
                                int suffixLength = eventDataObject.MemberName.Length - defaultEventTypePrefix.Length;
                                string suffix = eventDataObject.MemberName.Substring(defaultEventTypePrefix.Length, suffixLength);
                                int index = Int32.Parse(suffix);
                                if (index < 10)
                                {
                                    // Replace rewrites every occurrence of the digit string in
                                    // DisplayName, not only a trailing number. For example, a name
                                    // with 3 in two places gets 03 in both.
                                    string displayName = eventDataObject.DisplayName.Replace(index.ToString(), "0" + index.ToString());
                                    eventDataObject.DisplayName = displayName;
                                }
                            }
                        }
                        return true;
                    }

                case 12:
                    {
                        // ToArray takes a snapshot of all AlarmCameraItems before the loop adds
                        // them to owner collections. Null items, items whose Owner is not an
                        // AlarmSettingItem, and items the owner already lists are skipped, so
                        // repeating the step adds nothing new.
                        AlarmCameraItem[] items = helper.Broker[typeof(AlarmCameraItem)].ToArray<AlarmCameraItem>();
                        foreach (AlarmCameraItem item in items)
                        {
                            if (item != null)
                            {
                                AlarmSettingItem owner = item.Owner as AlarmSettingItem;
                                if (owner != null && !owner.AlarmCameraSettings.Contains(item))
                                {
                                    owner.AlarmCameraSettings.Add(item);
                                }
                            }
                        }
                        return true;
                    }

                // When the alarm title is not shown as on-screen display, the time display and the
                // first-monitor-only flag are switched off too. Settings with the title enabled
                // keep both flags as they are.
                case 13:
                    {
                        foreach (AlarmSettingItem alarmSettingsItem in helper.Broker[typeof(AlarmSettingItem)])
                        {
                            if (!alarmSettingsItem.AlarmTitleAsOsd)
                            {
                                alarmSettingsItem.AlarmTimeAsOsd = false;
                                alarmSettingsItem.OsdOnlyOnFirstMonitor = false;
                            }
                        }
                        return true;
                    }

                // Converts each stored DeviceEventMappingDataObject to references to an
                // EventStateConditionDataObject and an EventSettingItem obtained from the two
                // factories. The old member values are read by member code through the
                // MigrationHelper, not through properties. A mapping whose resulting setting is
                // exactly the state's default and whose CloneIndex is 0 is removed at the end.
                case 14:
                    {
                        StateConditionFactory stateConditionFactory = new StateConditionFactory(helper.Broker);
                        EventSettingItemFactory eventSettingFactory = new EventSettingItemFactory(helper.Broker);
                        List<DeviceEventMappingDataObject> toRemove = new List<DeviceEventMappingDataObject>();

                        // The always schedule is used only when a state condition has no default
                        // setting yet, for the alarm or log schedule that GetDefaultEventSetting
                        // may assign.
                        var alwaysSchedule = helper.Broker[typeof (DefaultAlwaysScheduleDataObject)].GetFirst<ScheduleDataObject>();

                        // Each TypeCode names one stored member of DeviceEventMappingDataObject by
                        // name and value type. The ValueDataType passed to GetMemberValue below
                        // must fit the type given here: Integer for int, String for string, and
                        // Reference for data object references.
                        TypeCode minimumeventTimeTC = TypeManager.CreateMemberCode(typeof(DeviceEventMappingDataObject), "MinimumEventTime", typeof(int));
                        TypeCode eventStatePostfixTC = TypeManager.CreateMemberCode(typeof(DeviceEventMappingDataObject), "StateCondition", typeof(string));
                        TypeCode scriptInfoTC = TypeManager.CreateMemberCode(typeof(DeviceEventMappingDataObject), "ScriptInfo", typeof(string));
                        TypeCode scriptIdTC = TypeManager.CreateMemberCode(typeof(DeviceEventMappingDataObject), "ReferencedScriptlet", typeof(ScriptletObject));
                        TypeCode scriptScheduleIdTC = TypeManager.CreateMemberCode(typeof(DeviceEventMappingDataObject), "ScriptSchedule", typeof(ScheduleDataObject));
                        TypeCode alarmScheduleIdTC = TypeManager.CreateMemberCode(typeof(DeviceEventMappingDataObject), "AlarmSchedule", typeof(ScheduleDataObject));
                        TypeCode logScheduleIdTC = TypeManager.CreateMemberCode(typeof(DeviceEventMappingDataObject), "LogSchedule", typeof(ScheduleDataObject));
                        TypeCode eventIdTC = TypeManager.CreateMemberCode(typeof(DeviceEventMappingDataObject), "Event", typeof(EventTypeDataObject));

                        // ToArray takes a snapshot of the mappings, because the loop creates state
                        // conditions and settings through the factories while it runs.
                        foreach (DeviceEventMappingDataObject deviceEventMapping in helper.Broker[typeof(DeviceEventMappingDataObject)].ToArray())
                        {
                            var objId = DataObject.GetObjectId(deviceEventMapping);

                            // get old member values
                            var minimumEventTime = (int)helper.GetMemberValue(objId, minimumeventTimeTC, ValueDataType.Integer);
                            var stateCondition = (string)helper.GetMemberValue(objId, eventStatePostfixTC, ValueDataType.String);
                            var scriptInfo = (string)helper.GetMemberValue(objId, scriptInfoTC, ValueDataType.String);
                            var scriptId = (ObjectId)helper.GetMemberValue(objId, scriptIdTC, ValueDataType.Reference);
                            var scriptScheduleId = (ObjectId)helper.GetMemberValue(objId, scriptScheduleIdTC, ValueDataType.Reference);
                            var alarmScheduleId = (ObjectId)helper.GetMemberValue(objId, alarmScheduleIdTC, ValueDataType.Reference);
                            var logScheduleId = (ObjectId)helper.GetMemberValue(objId, logScheduleIdTC, ValueDataType.Reference);
                            var eventId = (ObjectId)helper.GetMemberValue(objId, eventIdTC, ValueDataType.Reference);

                            // The old event type is resolved from its ObjectId. The factory is
                            // then asked for the state condition that matches this event type and
                            // the old StateCondition string.
                            EventTypeDataObject oldEventType = helper.Broker.GetObjectById<EventTypeDataObject>(eventId);
                            EventStateConditionDataObject oldEventState = stateConditionFactory.GetItem(oldEventType, stateCondition);

                            // A state condition without a default setting gets one built from the
                            // event type's flags, with MinimumEventTime 500. It goes through the
                            // same factory as the per-mapping settings, so the reference check
                            // below compares items obtained the same way.
                            if (oldEventState.DefaultEventSetting == null)
                            {
                                // create default settings for old event state
                                oldEventState.DefaultEventSetting = GetDefaultEventSetting(
                                    eventSettingFactory, oldEventType, alwaysSchedule);
                            }

                            deviceEventMapping.EventStateCondition = oldEventState;

                            // create new event setting
                            EventSettingItem newEvent = new EventSettingItem();
                            newEvent.MinimumEventTime = minimumEventTime;
                            newEvent.ScriptInfo = scriptInfo;
                            newEvent.ScriptSchedule = helper.Broker.GetObjectById<ScheduleDataObject>(scriptScheduleId);
                            newEvent.AlarmSchedule = helper.Broker.GetObjectById<ScheduleDataObject>(alarmScheduleId);
                            newEvent.LogSchedule = helper.Broker.GetObjectById<ScheduleDataObject>(logScheduleId);
                            newEvent.ReferencedScriptlet = helper.Broker.GetObjectById<ScriptletObject>(scriptId);

                            // The new setting is built from the six old values and passed to the
                            // factory. The item the factory returns, which need not be newEvent
                            // itself, becomes the mapping's EventSetting.
                            deviceEventMapping.EventSetting = (EventSettingItem)eventSettingFactory.GetItem(newEvent);

                            // This is a reference comparison. A mapping is queued for removal only
                            // when the factory returned the very item that is the state's default
                            // and the mapping has CloneIndex 0. Mappings with any other CloneIndex
                            // are kept.
                            if (deviceEventMapping.EventSetting == oldEventState.DefaultEventSetting && deviceEventMapping.CloneIndex == 0)
                            {
                                toRemove.Add(deviceEventMapping);
                            }
                        }

                        // All queued mappings are removed in one call after the loop, through an
                        // enumerator over the collected list.
                        helper.Broker.Remove(toRemove.GetEnumerator());

                        return true;
                    }

                // A StateCondition that only repeats the event type's Name counts as no condition
                // and is cleared to an empty string.
                case 15:
                    {
                        foreach (EventStateConditionDataObject dataObject in helper.Broker[typeof(EventStateConditionDataObject)])
                        {
                            if (dataObject.StateCondition == dataObject.EventType.Name)
                            {
                                dataObject.StateCondition = string.Empty;
                            }
                        }
                        return true;
                    }

                case 16:
                    {
                        return true;
                    }

                case 17:
                    {
                        // due to a change in memberId of property EventStateCondition of DeviceEventMapping we need to clone the existing DOs

                        List<DeviceEventMappingDataObject> toRemove = new List<DeviceEventMappingDataObject>();

                        // ToArray is needed here because clones are added to the broker inside the
                        // loop and must not be picked up by the same enumeration. Originals are
                        // removed only after every clone exists, so each clone copies its five
                        // values from an original that is still present.
                        foreach (DeviceEventMappingDataObject existing in helper.Broker[typeof(DeviceEventMappingDataObject)].ToArray())
                        {
                            toRemove.Add(existing);
                            DeviceEventMappingDataObject clone = new DeviceEventMappingDataObject();
                            clone.AlarmSetting = existing.AlarmSetting;
                            clone.CloneIndex = existing.CloneIndex;
                            clone.Device = existing.Device;
                            clone.EventSetting = existing.EventSetting;
                            clone.EventStateCondition = existing.EventStateCondition;
                            
                            helper.Broker.Add(clone);
                        }

                        foreach (DeviceEventMappingDataObject existing in toRemove)
                        {
                            helper.Broker.Remove(existing);
                        }

                        return true;
                    }
                // Maps each old adapter type name to the same class name in the service assembly.
                // Only exact matches are rewritten, and any other DeviceType keeps its value.
                case 18:
                    {
                        foreach (EventTypeDataObject eventType in helper.Broker[typeof(EventTypeDataObject)])
                        {
                            if (eventType.DeviceType.Equals("Ixdalin.Vms.Server.VcsAdapter, Ixdalin.Vms.Server.VcsAdapter"))
                            {
                                eventType.DeviceType = "Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VcsAdapter.VcsAdapter, Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService";
                            }
                            else if (eventType.DeviceType.Equals("Ixdalin.Vms.Server.VcsAdapterTools, Ixdalin.Vms.Server.VcsAdapter"))
                            {
                                eventType.DeviceType = "Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VcsAdapter.VcsAdapterTools, Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService";
                            }
                            else if (eventType.DeviceType.Equals("Ixdalin.Vms.Server.VcsDecoderDevice, Ixdalin.Vms.Server.VcsAdapter"))
                            {
                                eventType.DeviceType = "Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VcsAdapter.VcsDecoderDevice, Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService";
                            }
                            else if (eventType.DeviceType.Equals("Ixdalin.Vms.Server.VcsDecoderInput, Ixdalin.Vms.Server.VcsAdapter"))
                            {
                                eventType.DeviceType = "Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VcsAdapter.VcsDecoderInput, Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService";
                            }
                            else if (eventType.DeviceType.Equals("Ixdalin.Vms.Server.VcsDecoderRelay, Ixdalin.Vms.Server.VcsAdapter"))
                            {
                                eventType.DeviceType = "Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VcsAdapter.VcsDecoderRelay, Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService";
                            }
                            else if (eventType.DeviceType.Equals("Ixdalin.Vms.Server.VcsEncoderDevice, Ixdalin.Vms.Server.VcsAdapter"))
                            {
                                eventType.DeviceType = "Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VcsAdapter.VcsEncoderDevice, Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService";
                            }
                            else if (eventType.DeviceType.Equals("Ixdalin.Vms.Server.VcsEncoderInput, Ixdalin.Vms.Server.VcsAdapter"))
                            {
                                eventType.DeviceType = "Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VcsAdapter.VcsEncoderInput, Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService";
                            }
                            else if (eventType.DeviceType.Equals("Ixdalin.Vms.Server.VcsEncoderRelay, Ixdalin.Vms.Server.VcsAdapter"))
                            {
                                eventType.DeviceType = "Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VcsAdapter.VcsEncoderRelay, Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService";
                            }
                            else if (eventType.DeviceType.Equals("Ixdalin.Vms.Server.VcsInput, Ixdalin.Vms.Server.VcsAdapter"))
                            {
                                eventType.DeviceType = "Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VcsAdapter.VcsInput, Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService";
                            }
                            else if (eventType.DeviceType.Equals("Ixdalin.Vms.Server.VcsRelay, Ixdalin.Vms.Server.VcsAdapter"))
                            {
                                eventType.DeviceType = "Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VcsAdapter.VcsRelay, Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService";
                            }
                            else if (eventType.DeviceType.Equals("Ixdalin.Vms.Server.VcsVideoDevice, Ixdalin.Vms.Server.VcsAdapter"))
                            {
                                eventType.DeviceType = "Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VcsAdapter.VcsVideoDevice, Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService";
                            }
                        }
                        return true;
                    }

                // Merges duplicate state conditions and duplicate device mappings in four passes.
                // First StateCondition is normalized. Then state conditions are grouped by event
                // type and condition, and mappings are redirected to the first of each group.
                // Finally mappings are grouped by event type, condition, CloneIndex and device,
                // and one per group is kept. Everything to delete is collected in
                // relationsToDelete, keyed by Id so each object is queued once, and removed in one
                // call at the end.
                case 19:
                    {
                        Dictionary<Guid, DataObject> relationsToDelete = new Dictionary<Guid, DataObject>();
                        foreach (EventStateConditionDataObject evStateCond in helper.Broker[typeof(EventStateConditionDataObject)])
                        {
                            if (evStateCond.StateCondition == null)
                            {
                                evStateCond.StateCondition = string.Empty;
                            }
                        }
                        // A condition equal to the event type's DisplayName is normalized to
                        // empty. It can then collide with an existing empty-condition entry of the
                        // same event type, and the grouping below merges the two.
                        foreach (EventStateConditionDataObject evStateCond in helper.Broker[typeof(EventStateConditionDataObject)])
                        {
                            var uniqueEvExists = helper.Broker[typeof(EventStateConditionDataObject)].Filter("EventType, StateCondition", evStateCond.EventType, string.Empty).GetEnumerator(); // there must be only one, otherwise there is already broken data before
                            if (evStateCond.StateCondition == evStateCond.EventType.DisplayName)
                            {
                                evStateCond.StateCondition = string.Empty;
                            }
                        }

                        Dictionary<string, List<EventStateConditionDataObject>> eventStateCondMap = new Dictionary<string, List<EventStateConditionDataObject>>();
                        foreach (EventStateConditionDataObject evStateCond in helper.Broker[typeof(EventStateConditionDataObject)])
                        {
                            // Example key: event type id T with condition Disconnected gives
                            // T_Disconnected, and a normalized empty condition gives T_. The
                            // Contains check keeps the same object from being listed twice in one
                            // group.
                            string evStCondMapKey = evStateCond.EventType.Id.ToString() + @"_" + evStateCond.StateCondition;
                            List<EventStateConditionDataObject> eventStateConds;
                            if (!eventStateCondMap.TryGetValue(evStCondMapKey, out eventStateConds))
                            {
                                eventStateConds = new List<EventStateConditionDataObject>();
                                eventStateCondMap.Add(evStCondMapKey, eventStateConds);
                            }
                            if (!eventStateConds.Contains(evStateCond))
                            {
                                eventStateConds.Add(evStateCond);
                            }
                        }

                        // In each group with more than one entry, the first one found survives.
                        // Every other entry is queued for deletion, and each mapping that
                        // referenced it is pointed at the survivor. This happens before the
                        // mapping keys are built, so those keys use only surviving state
                        // conditions.
                        foreach (IList<EventStateConditionDataObject> eventStateConds in eventStateCondMap.Values)
                        {
                            if (eventStateConds.Count > 1)
                            {
                                for (int redundantDigit = 1; redundantDigit < eventStateConds.Count; ++redundantDigit)
                                {
                                    relationsToDelete[eventStateConds[redundantDigit].Id] = eventStateConds[redundantDigit];
                                    foreach (DeviceEventMappingDataObject dataObject in helper.Broker[typeof(DeviceEventMappingDataObject)].Filter("EventStateCondition", eventStateConds[redundantDigit]))
                                    {
                                        dataObject.EventStateCondition = eventStateConds[0];
                                    }
                                }
                            }
                        }

                        Dictionary<string, List<DeviceEventMappingDataObject>> deviceEventMappingMap = new Dictionary<string, List<DeviceEventMappingDataObject>>();
                        foreach (DeviceEventMappingDataObject dataObject in helper.Broker[typeof(DeviceEventMappingDataObject)])
                        {
                            // The key joins event type id, condition, CloneIndex and device id.
                            // Example: event type T, condition Disconnected, clone 0 on device D
                            // gives T_Disconnected_0_D. Mappings redirected above now share keys
                            // with mappings that already used the surviving state condition.
                            string deviceEvStMapKey = dataObject.EventStateCondition.EventType.Id.ToString() + @"_" + dataObject.EventStateCondition.StateCondition + @"_" + dataObject.CloneIndex.ToString() + @"_" + dataObject.Device.Id.ToString();
                            List<DeviceEventMappingDataObject> deviceEventMappings;
                            if (!deviceEventMappingMap.TryGetValue(deviceEvStMapKey, out deviceEventMappings))
                            {
                                deviceEventMappings = new List<DeviceEventMappingDataObject>();
                                deviceEventMappingMap.Add(deviceEvStMapKey, deviceEventMappings);
                            }
                            if (!deviceEventMappings.Contains(dataObject))
                            {
                                deviceEventMappings.Add(dataObject);
                            }
                        }

                        foreach (List<DeviceEventMappingDataObject> deviceEventMappings in deviceEventMappingMap.Values)
                        {
                            if (deviceEventMappings.Count > 1)
                            {
                                // After sorting with DataObjectVersionComparer, index 0 holds the
                                // mapping with the highest last history version, or one with no
                                // history at all. That mapping is kept and the rest are queued.
                                deviceEventMappings.Sort(new DataObjectVersionComparer<DeviceEventMappingDataObject>(helper.Broker));
                                for (int redundantDigit = 1; redundantDigit < deviceEventMappings.Count; ++redundantDigit)
                                {
                                    relationsToDelete[deviceEventMappings[redundantDigit].Id] = deviceEventMappings[redundantDigit];
                                }
                            }
                        }
                        // Duplicate state conditions and duplicate mappings are removed together,
                        // after all redirection, so no pass above sees objects vanish while it
                        // runs.
                        helper.Broker.Remove(relationsToDelete.Values.GetEnumerator());
                        return true;
                    }

                case 20:
                    {
                        // remove 'LunNotFormatted' event
                        foreach (EventTypeDataObject eventType in helper.Broker[typeof(EventTypeDataObject)].ToArray())
                        {
                            // ToArray allows the matching event type to be removed inside the
                            // loop. The break ends the search after the first match, so at most
                            // one EventTypeDataObject with that MemberName is removed per run.
                            if (@"LunNotFormatted".Equals(eventType.MemberName))
                            {
                                helper.Broker.Remove(eventType);
                                break;
                            }
                        }
                        return true;
                    }

                case 21:
                    {
                        return true;
                    }

                case 22:
                    {
                        foreach (EventTypeDataObject eventType in helper.Broker[typeof(EventTypeDataObject)])
                        {
                            // Only this exact type-name string is matched. Those user-group event
                            // types are switched to the UserGroupBaseDataObject type name.
                            if (eventType.DeviceDataObject.Equals(@"ObjectRepository.Packages.UserManagement.UserGroupDataObject, ObjectRepository.Packages.Core"))
                            {
                                eventType.DeviceDataObject = @"ObjectRepository.Packages.UserManagement.UserGroupBaseDataObject, ObjectRepository.Packages.Core";
                            }
                        }
                        return true;
                    }

                case 23:
                    {
                        // create PrioritySet for every event type
                        foreach (EventTypeDataObject eventType in helper.Broker[typeof(EventTypeDataObject)])
                        {
                            // Gives each event type its own priority set, with priority 5 for
                            // every state condition (see CreateDefaultPrioritySet).
                            CreateDefaultPrioritySet(eventType);
                        }

                        // create debounceTime for every event type
                        EventTreeRootNodeDataObject eventRootType = (EventTreeRootNodeDataObject)helper.Broker[typeof(EventTreeRootNodeDataObject)].GetFirst();

                        // Only direct children of the root that are EventTypeDataObject get a
                        // debounce time. It is the largest MinimumEventTime among the
                        // DefaultEventSetting of their state conditions, starting from 0. Example:
                        // states with 500 and 1000 give 1000, and a type without state conditions
                        // gets 0. Every state condition child must have a DefaultEventSetting, or
                        // the read throws.
                        foreach (EventTreeNodeDataObject eventRootNTtype in eventRootType.Children)
                        {
                            EventTypeDataObject eventType = eventRootNTtype as EventTypeDataObject;
                            if (eventType != null)
                            {
                                int debounceTime = 0;
                                foreach (EventTreeNodeDataObject eventState in eventType.Children)
                                {
                                    EventStateConditionDataObject eventStateCondition = eventState as EventStateConditionDataObject;
                                    if (eventStateCondition != null)
                                    {
                                        if (eventStateCondition.DefaultEventSetting.MinimumEventTime > debounceTime)
                                        {
                                            debounceTime = eventStateCondition.DefaultEventSetting.MinimumEventTime;
                                        }
                                        Logger.DebugFormat(@"eventTypeDo={0} event state={1} debounceTime={2}", eventType.Id, eventStateCondition.DisplayName, debounceTime);
                                    }
                                }
                                eventType.DebounceTime = debounceTime;    // The refvar_EventSetting.MinimumEventTime is set to 500 for every dynamically assigned device (and so will be the specificState.DefaultEventSetting.MinimumEventTime).
                                Logger.DebugFormat(@"eventTypeDo={0} debounceTime={1}", eventType.Id, debounceTime);
                            }
                        }

                        // check debounceTime for every device
                        foreach (DeviceEventMappingDataObject devState in helper.Broker[typeof(DeviceEventMappingDataObject)])
                        {
                            // A mapping whose own MinimumEventTime differs from its event type's
                            // debounce time gets a SpecialDebounceItemDataObject holding the
                            // device-specific value. Example: type debounce 1000 and mapping
                            // setting 500 give a special item with 500. A mapping at 1000 gets
                            // none.
                            int debounceTime = devState.EventStateCondition.EventType.DebounceTime;
                            int deviceDebounceTime = devState.EventSetting.MinimumEventTime;
                            if (deviceDebounceTime != debounceTime)
                            {
                                SpecialDebounceItemDataObject debounceDO = new SpecialDebounceItemDataObject();
                                debounceDO.DebounceTime = deviceDebounceTime;
                                debounceDO.Device = devState.Device;
                                debounceDO.EventType = devState.EventStateCondition.EventType;
                                // The priority set is found through LinkedEventType, which
                                // CreateDefaultPrioritySet sets to the owning event type on every
                                // set it builds at the start of this step.
                                debounceDO.PrioritySet = (EventTypePrioritiesDataObject)helper.Broker[typeof(EventTypePrioritiesDataObject)].Filter(@"LinkedEventType", debounceDO.EventType).GetFirst();
                                helper.Broker.Add(debounceDO);
                            }
                        }
                        return true;
                    }

                case 24:
                    {
                        // remove existing SpecialDebounceItemDataObject because we need to check if they are still valid or not and we can't just continue because of possible missing DO for "old" VRMs (DynamicObject temporary not solved SID:378594) during migration 
                        foreach (SpecialDebounceItemDataObject debounceDO in helper.Broker[typeof(SpecialDebounceItemDataObject)])
                        {
                            helper.Broker.Remove(debounceDO);
                        }

                        // UpgradeDebounceSettings receives 500 and the broker. Before Upgrade
                        // runs, it is given, for each event type under the root, every device of
                        // the type named by DeviceDataObject and each state condition child, and
                        // after that all device mappings.
                        UpgradeDebounceSettings setupper = new UpgradeDebounceSettings(500, helper.Broker);
                        EventTreeRootNodeDataObject eventRootType = (EventTreeRootNodeDataObject)helper.Broker[typeof(EventTreeRootNodeDataObject)].GetFirst();
                        
                        // cache all devices
                        foreach (EventTreeNodeDataObject eventRootNTtype in eventRootType.Children)
                        {
                            EventTypeDataObject eventType = eventRootNTtype as EventTypeDataObject;
                            if (eventType != null)
                            {
                                List<CoreDataObject> devices = new List<CoreDataObject>();
                                // Type.GetType resolves the assembly-qualified name stored in
                                // DeviceDataObject. The broker then enumerates every stored object
                                // of that type, and each is copied into the list for this event
                                // type.
                                foreach (CoreDataObject dev in helper.Broker[Type.GetType(eventType.DeviceDataObject)])
                                {
                                    devices.Add(dev);
                                }
                                setupper.Add(eventType, devices);
                                // cache event states
                                foreach (EventTreeNodeDataObject eventState in eventType.Children)
                                {
                                    EventStateConditionDataObject eventStateCondition = eventState as EventStateConditionDataObject;
                                    if (eventStateCondition != null)
                                    {
                                        setupper.Add(eventType, eventStateCondition);
                                    }
                                }
                            }
                        }
                        
                        // cache all event mappings 
                        foreach (DeviceEventMappingDataObject dev in helper.Broker[typeof (DeviceEventMappingDataObject)])
                        {
                            setupper.Add(dev);
                        }

                        // Upgrade runs only after every event type, state condition and mapping
                        // has been handed over, so it works on the complete set.
                        setupper.Upgrade();
                        return true;
                    }
                case 25:
                    {
                        // Gives every state condition an initial setting, reusing a stored setting
                        // where the schedules match (see SetInitialEventSettings).
                        SetInitialEventSettings(helper.Broker);
                        return true;
                    }
                case 26:
                    {
                        // Only priority sets in which every entry is exactly 1 are raised to 5. A
                        // set with mixed values is left alone. An empty set passes the check but
                        // has nothing to change.
                        foreach (EventTypePrioritiesDataObject prio in helper.Broker[typeof (EventTypePrioritiesDataObject)])
                        {
                            if (AllPrioritiesHaveSameValue(prio, 1)) // the value of 'normal' priority was 1 until userResource.5.0.21  
                            {
                                foreach (StateConditionPriorityDataObject state in prio.Priorities)
                                {
                                    state.Priority = 5; // in userResource.5.0.21 the value of 'normal' has changed to 5  
                                }
                            }
                        }
                        return true;
                    }
                case 27:
                    {
                        // Corrects each event type's Name to the id the mapper returns for its
                        // MemberName. The MemberName DataInputEvent on a virtual input device type
                        // uses a separate lookup key. A MemberName the mapper does not know aborts
                        // the whole step with InvalidOperationException.
                        MemberName2EventTypeIdMapper mapEventTypeIdsHelper = new MemberName2EventTypeIdMapper();
                        int totalEventTypeCount = 0;
                        int numEventTypesToCorrect = 0;
                        List<EventTypeDataObject> noCorrEventTypes = new List<EventTypeDataObject>();

                        foreach (EventTypeDataObject eventType in helper.Broker[typeof(EventTypeDataObject)])
                        {
                            string evTypeMemberVariableName = eventType.MemberName;
                            if (evTypeMemberVariableName == @"DataInputEvent" && eventType.DeviceType.StartsWith("Ixdalin.Vms.Server.VirtualInput"))
                            {
                                evTypeMemberVariableName = @"DataInputEvent_VirtualInput";
                            }

                            var newEvTypeId = mapEventTypeIdsHelper.GetEventTypeIdByMemberName(evTypeMemberVariableName);
                            var curEvTypeId = eventType.Name;

                            if (!string.IsNullOrEmpty(newEvTypeId))
                            {
                                if (curEvTypeId != newEvTypeId)
                                {
                                    if (Logger.IsDebugEnabled)
                                    {
                                        Logger.DebugFormat(@"Migration to version 27: Found EventTypeDataObject Name to be updated (found/expected): {0}/{1}", curEvTypeId, newEvTypeId);
                                    }
                                    eventType.Name = newEvTypeId;
                                    ++numEventTypesToCorrect;
                                }
                                else
                                {
                                    noCorrEventTypes.Add(eventType);
                                }
                            }
                            else
                            {
                                throw new InvalidOperationException ( string.Format(@"No EventTypeDescriptor found that matches EventTypeDO-MemberName ""{0}"" (Name ""{1}"")!", evTypeMemberVariableName, eventType.Name));
                            }
                            ++totalEventTypeCount;
                        }

                        // The counts only decide what is logged. A partial correction lists the
                        // untouched event types at Info level, and no correction at all logs a
                        // single line. Any correction also starts the EventConditionItem pass
                        // below.
                        if (numEventTypesToCorrect > 0 && numEventTypesToCorrect != totalEventTypeCount)
                        {
                            // Only some but not all need a correction. This may happen because several GARTEVO 2.0 event were removed and re-added in GARTEVO 2.0.1 because
                            //  of the missing localization bug txt_motion_motion_detected (Missing w/space). So it is a valid situation ...

                            Logger.InfoFormat(@"Migration to version 27: Only some but not all ({0} of {1}) EventTypeDataObjects needed to be corrected!", numEventTypesToCorrect, totalEventTypeCount);
                            foreach (EventTypeDataObject evType in noCorrEventTypes)
                            {
                                Logger.InfoFormat(@"Migration to version 27: No correction needed on EventTypeDataObject with Name/MemberName = ""{0}""/""{1}"" (DevType ""{2}"")", evType.Name, evType.MemberName, evType.DeviceType);
                            }
                        }
                        noCorrEventTypes.Clear();

                        if (numEventTypesToCorrect == 0)
                        {
                            Logger.Info(@"Migration to version 27: No correction on Names of EventTypeDataObjects needed (obviously new Elements.gartevo generated with GARTEVO 3.0)");
                        }
                        else
                        {
                            Logger.InfoFormat(@"Migration to version 27: Corrected Names of all {0} EventTypeDataObjects", numEventTypesToCorrect);

                            // Go over all event conditions and fix it too if necessary
                            int numEvCondItems = 0;
                            // Each EventConditionItem.StateName is passed through the same mapper.
                            // Unknown names are only logged and left unchanged, unlike unknown
                            // event type member names above, which throw.
                            foreach (EventConditionItem evCondItem in helper.Broker[typeof(EventConditionItem)])
                            {
                                var newEvCondId = mapEventTypeIdsHelper.GetEventTypeIdByMemberName(evCondItem.StateName);
                                if (!string.IsNullOrEmpty(newEvCondId))
                                {
                                    evCondItem.StateName = newEvCondId;
                                    ++numEvCondItems;
                                }
                                else
                                {
                                    Logger.InfoFormat(@"Migration to version 27: StateName (""{0}"") of EventConditionItem does not match any ""ObjectRepositoryMemberName""!", evCondItem.StateName);
                                }
                            }
                            Logger.InfoFormat(@"Migration to version 27: Corrected StateNames of {0} EventConditionItems", numEvCondItems);
                        }
                        return true;
                    }
                case 28:
                    {
                        // Find the InputStateId of AtmInput
                        EventTypeDataObject inputStateIdOfAtm = null;
                        // Finds the first event type named InputStateId whose device type starts
                        // with the AtmInput prefix. If none exists, the step only logs.
                        foreach (EventTypeDataObject evTypeObj in helper.Broker[typeof(EventTypeDataObject)])
                        {
                            // Search by name and type (starts because of :STRING resharper)
                            // EventTypeDataObject name "InputStateId" is "InputState" in some cases 
                            if (evTypeObj.Name == @"InputStateId" && evTypeObj.DeviceType.StartsWith(@"Ixdalin.Vms.Server.AtmInput"))
                            {
                                inputStateIdOfAtm = evTypeObj;
                                break;
                            }
                        }

                        if (inputStateIdOfAtm != null)
                        {
                            int numEvConditionItems = 0;
                            int numRemEvConditionItems = 0;
                            // Remove all EventConditionItems with an AtmInputDataObject
                            foreach (CompoundEventDataObject compoundEvent in helper.Broker[typeof (CompoundEventDataObject)])
                            {
                                // Matching items are collected first and removed after the
                                // enumeration of EventConditions ends, so the collection is not
                                // changed while it is being enumerated. Each item is detached from
                                // the compound event and also removed from the broker.
                                List<EventConditionItem> evCondItemsToRemove = new List<EventConditionItem>();
                                numEvConditionItems += compoundEvent.EventConditions.Count;
                                foreach (EventConditionItem evCondItem in compoundEvent.EventConditions)
                                {
                                    if (evCondItem.StateName == @"InputStateId")
                                    {
                                        // An item qualifies when its StateName is InputStateId and
                                        // at least one of its devices has the runtime type
                                        // AtmInputDataObject. The inner break stops at the first
                                        // such device, so the item is queued once.
                                        foreach (CoreDataObject dev in evCondItem.Devices)
                                        {
                                            if (dev.GetType().FullName == @"ObjectRepository.Packages.Atm.AtmInputDataObject")
                                            {
                                                evCondItemsToRemove.Add(evCondItem);
                                                break;
                                            }
                                        }
                                    }
                                }
                                numRemEvConditionItems += evCondItemsToRemove.Count;
                                foreach (EventConditionItem evCondItem in evCondItemsToRemove)
                                {
                                    compoundEvent.EventConditions.Remove(evCondItem);
                                    helper.Broker.Remove(evCondItem);
                                }
                            }

                            // Remove all DeviceEventMappingDataObjects
                            DeviceEventMappingDataObject[] devEvMappingArr = helper.Broker[typeof (DeviceEventMappingDataObject)].ToArray<DeviceEventMappingDataObject>();
                            int numDevEvMappings = 0;
                            int numRemovedDevEvMappings = 0;
                            // The loop runs over a snapshot array, so mappings can be removed
                            // inside it. Mappings are compared to the found event type by
                            // reference, and the counts only feed the log lines.
                            foreach (DeviceEventMappingDataObject devEventMapping in devEvMappingArr)
                            {
                                if (devEventMapping.EventStateCondition.EventType == inputStateIdOfAtm)
                                {
                                    helper.Broker.Remove(devEventMapping);
                                    ++numRemovedDevEvMappings;
                                }
                                ++numDevEvMappings;
                            }

                            // Finally remove the EventTypeDataObject
                            Logger.InfoFormat(@"Migration to version 28: Removed EventTypeDataObject ""{0}"", (MemberName ""{1}"", DevType ""{2}"")", inputStateIdOfAtm.Name, inputStateIdOfAtm.MemberName, inputStateIdOfAtm.DeviceType);
                            Logger.InfoFormat(@"Migration to version 28: Removed {0} of {1} DeviceEventMappingDataObjects.", numRemovedDevEvMappings, numDevEvMappings);
                            Logger.InfoFormat(@"Migration to version 28: Removed {0} of {1} EventConditionItmes.", numRemEvConditionItems, numEvConditionItems);
                            // The event type itself is removed last, after the mappings and
                            // condition items that pointed to it.
                            helper.Broker.Remove(inputStateIdOfAtm);
                        }
                        else
                        {
                            Logger.InfoFormat(@"Migration to version 28: No EventTypeDataObject for InputState of AtmInput found, nothing removed - obviously pre- 3.0 repository.");
                        }

                        return true;
                    }

                case 29:
                    {
                        // BaseNvr was introduced.
                        foreach (EventTypeDataObject eventType in helper.Broker[typeof(EventTypeDataObject)])
                        {
                            if (eventType.DeviceDataObject.Equals(@"ObjectRepository.Packages.Nvr.VrmDataObject, ObjectRepository.Packages.Core"))
                            {
                                eventType.DeviceDataObject = @"ObjectRepository.Packages.Nvr.BaseVrmDataObject, ObjectRepository.Packages.Core";
                            }
                        }
                        return true;
                    }

                case 30:
                    {
                        foreach (EventTypeDataObject eventType in helper.Broker[typeof(EventTypeDataObject)])
                        {
                            // These four event types are marked as carrying additional data, and
                            // each change is logged.
                            if (eventType.Name.Equals("DataInputId") || eventType.Name.Equals("VirtualInputDataId") ||
                                eventType.Name.Equals("CardAcceptedEventId") || eventType.Name.Equals("CardRejectedEventId"))
                            {
                                eventType.HasAdditionalData = true;
                                Logger.InfoFormat(@"Migration to version 30: EventTypeDataObject ""{0}""/""{1}"" (DevType ""{2}"") supports additional data", eventType.Name, eventType.MemberName, eventType.DeviceType);
                            }
                        }
                        return true;
                    }

                case 31:
                    {
                        Logger.DebugFormat("Migrate events 'Vrm License Invalid' and 'Vrm License Unknown' to states");

                        // Merges two license event types into one state-based type. The invalid
                        // type is renamed, alarm creation is switched off, and its first child
                        // becomes state Invalid. The first child of the unknown type is moved over
                        // as state Unknown, and the unknown type is removed. First() requires each
                        // of these types to have at least one child.
                        EventTypeDataObject vrmLicenseInvalidId = FindEventTypeDataObject(helper.Broker, "LicenseInvalidId", @"Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VrmAdapter");
                        EventTypeDataObject vrmLicenseUnknownId = FindEventTypeDataObject(helper.Broker, "LicenseUnknownId", @"Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VrmAdapter");

                        if (vrmLicenseInvalidId != null)
                        {
                            var eventType = vrmLicenseInvalidId;
                            eventType.CreateAlarm = CreateAlarm.No;
                            eventType.DisplayName = EventResources.IdVrmLicenseState;
                            eventType.Name = @"VrmLicenseStateId";
                            eventType.MemberName = @"VrmLicenseState";
                            var stateCondInvalid = (EventStateConditionDataObject)eventType.Children.First();
                            stateCondInvalid.DisplayName = EventResources.IdVrmLicenseInvalid;
                            stateCondInvalid.StateCondition = @"Invalid";
                            stateCondInvalid.EventType = eventType;
                            var stateCondUnknown = (EventStateConditionDataObject)vrmLicenseUnknownId.Children.First();
                            stateCondUnknown.DisplayName = EventResources.IdVrmLicenseUnknown;
                            stateCondUnknown.StateCondition = @"Unknown";
                            stateCondUnknown.EventType = eventType;
                            eventType.Children.Add(stateCondUnknown);
                            vrmLicenseUnknownId.Children.Remove(stateCondUnknown);
                            helper.Broker.Remove(vrmLicenseUnknownId);
                        }

                        // The wrong-type event type here, and the LUN event type below, are
                        // converted in place. Each is renamed, alarm creation is switched off, and
                        // its first child becomes a named state condition.
                        EventTypeDataObject vrmTypeState = FindEventTypeDataObject(helper.Broker, "WrongVrmTypeEventId", @"Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VrmAdapter");
                        if (vrmTypeState != null)
                        {
                            Logger.DebugFormat("Migrate event 'Wrong Vrm Type' to states");
                            var eventType = vrmTypeState;
                            eventType.CreateAlarm = CreateAlarm.No;
                            eventType.DisplayName = EventResources.IdVrmTypeState;
                            eventType.Name = @"VrmTypeStateId";
                            eventType.MemberName = @"VrmTypeState";
                            var stateCond = (EventStateConditionDataObject)eventType.Children.First();
                            stateCond.DisplayName = EventResources.IdVrmTypeWrong;
                            stateCond.StateCondition = @"WrongType";
                            stateCond.EventType = eventType;
                        }

                        Logger.DebugFormat("Migrate event 'LUN Not Formatted' to states");
                        var lunNotFormatted = FindEventTypeDataObject(helper.Broker, "LunNotFormattedId", @"Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VrmAdapter.LunDevice");
                        if (lunNotFormatted != null)
                        {
                            var eventType = lunNotFormatted;
                            eventType.CreateAlarm = CreateAlarm.No;
                            eventType.DisplayName = EventResources.IdLunFormattingState;
                            eventType.Name = @"LunFormattingStateId";
                            eventType.MemberName = @"LunFormattingState";
                            var stateCond = (EventStateConditionDataObject)eventType.Children.First();
                            stateCond.DisplayName = EventResources.IdLunNotFormatted;
                            stateCond.StateCondition = @"NotFormatted";
                            stateCond.EventType = eventType;
                        }

                        return true;
                    }

                case 32:
                    {
                        // remove events of type OperatorLogonId/OperatorLogoffId in case the user group is of type Remote
                        // remove events of type EnterpriseAccessRoleLogonId/EnterpriseAccessRoleLogoffId in case the user group is NOT of type Remote

                        foreach (DeviceEventMappingDataObject evMapping in helper.Broker[typeof (DeviceEventMappingDataObject)])
                        {
                            // Only mappings whose device is a CoreDataUserGroup are examined.
                            // Remote groups lose their operator logon and logoff mappings, and all
                            // other groups lose the enterprise access role logon and logoff
                            // mappings.
                            CoreDataUserGroup userGroup = evMapping.Device as CoreDataUserGroup;
                            if (userGroup != null)
                            {
                                if ((
                                    (userGroup.UserGroupType == UserGroupType.Remote) && (evMapping.EventStateCondition.EventType.Name == @"OperatorLogonId")
                                    ) || (
                                    (userGroup.UserGroupType == UserGroupType.Remote) && (evMapping.EventStateCondition.EventType.Name == @"OperatorLogoffId")
                                    ) || (
                                    (userGroup.UserGroupType != UserGroupType.Remote) && (evMapping.EventStateCondition.EventType.Name == @"EnterpriseAccessRoleLogonId")
                                    ) || (
                                    (userGroup.UserGroupType != UserGroupType.Remote) && (evMapping.EventStateCondition.EventType.Name == @"EnterpriseAccessRoleLogoffId")
                                    ))
                                {
                                    helper.Broker.Remove(evMapping);
                                }
                            }
                        }
                        return true;
                    }

                case 33:
                    {
                        // fix: remove wrongly created events (storage state, recordingmode)
                        LiveOnlyStructureDataObject liveOnly = helper.Broker.GetFirst<LiveOnlyStructureDataObject>();
                        // The live-only encoder devices go into a set, so checking a camera's
                        // Parent is a hash lookup. A broker without a LiveOnlyStructureDataObject
                        // makes this line throw.
                        HashSet<EncoderDeviceDataObject> knownLiveOnlyDevices = new HashSet<EncoderDeviceDataObject>(liveOnly.LiveOnlyDevicesList());

                        foreach (DeviceEventMappingDataObject evMapping in helper.Broker[typeof (DeviceEventMappingDataObject)])
                        {
                            // Only storage state and recording mode mappings on cameras are
                            // removed, and only when the camera's Parent is one of the live-only
                            // devices.
                            if (evMapping.EventStateCondition.EventType.Name == @"StorageStateId" || evMapping.EventStateCondition.EventType.Name == @"RecordingModeId")
                            {
                                var cam = evMapping.Device as CameraDataObject;
                                if (cam != null && knownLiveOnlyDevices.Contains(cam.Parent))
                                {
                                    helper.Broker.Remove(evMapping);
                                }
                            }
                        }
                        return true;
                    }

                case 34:
                    {
                        // The dictionary uses EqualMappingsV34 as comparer, so two mappings share
                        // an entry when device, event setting and state condition have the same
                        // DataObjectId. The first mapping seen becomes the key and the first list
                        // entry.
                        Dictionary<DeviceEventMappingDataObject, List<DeviceEventMappingDataObject>> duplicates = new Dictionary<DeviceEventMappingDataObject, List<DeviceEventMappingDataObject>>(new EqualMappingsV34());

                        foreach (DeviceEventMappingDataObject eventMapping in helper.Broker[typeof (DeviceEventMappingDataObject)])
                        {
                            List<DeviceEventMappingDataObject> mappings;
                            if (!duplicates.TryGetValue(eventMapping, out mappings))
                            {
                                duplicates.Add(eventMapping, mappings = new List<DeviceEventMappingDataObject>());
                            }
                            mappings.Add(eventMapping);
                        }

                        // In each list with more than one mapping, the first one is kept and all
                        // later ones are removed from the broker.
                        foreach (List<DeviceEventMappingDataObject> mappings in duplicates.Where(a => a.Value.Count > 1).Select(a => a.Value))
                        {
                            for (int i = 1; i < mappings.Count; i++)
                            {
                                helper.Broker.Remove(mappings[i]);
                            }
                        }
                        return true;
                    }

                case 35:
                    {
                        foreach (EventTypeDataObject eventType in helper.Broker[typeof (EventTypeDataObject)])
                        {
                            // After this step these three video actions never create an alarm or
                            // run a script.
                            if (eventType.Name.Equals("DeleteVideoEventId") || eventType.Name.Equals("ProtectVideoEventId") || eventType.Name.Equals("UnprotectVideoEventId"))
                            {
                                eventType.CreateAlarm = CreateAlarm.No;
                                eventType.ExecuteScript = ExecuteScript.No;
                            }
                        }
                        return true;
                    }

                case 36:
                    {
                        // Every OnvifEventDefinitionDataObject is reset to default protocol
                        // options, with -1 for both message limits. DefaultForModelsShortName is
                        // filled from DefaultForModel.
                        foreach (OnvifEventDefinitionDataObject eventType in helper.Broker[typeof (OnvifEventDefinitionDataObject)])
                        {
                            eventType.Expect100 = OnvifExpect100Enum.Default;
                            eventType.SoapVersion = OnvifSoapVersionEnum.Default;
                            eventType.Subscription = OnvifSubscriptionTypeEnum.Default;
                            eventType.MaxMessageLimit = -1;
                            eventType.MaxMessageTimeout = -1;
                            eventType.DefaultForModelsShortName = eventType.DefaultForModel;
                        }
                      
                        return true;
                    }

                case 37:
                    {
                        foreach (EventStateConditionDataObject eventState in helper.Broker[typeof (EventStateConditionDataObject)])
                        {
                            // Face recognition state conditions get a new default alarm setting,
                            // copied from their own alarm properties, with
                            // AggregateEventsIntoExistingAlarm switched on.
                            if (eventState.EventType.Name == @"FaceRecognitionEventId")
                            {
                                AlarmSettingItem alarm = new AlarmSettingItem();
                                eventState.CopyAlarmPropertiesTo(alarm);
                                alarm.AggregateEventsIntoExistingAlarm = true;
                                eventState.DefaultAlarmSettingItem = alarm;
                            }
                        }

                        return true;
                    }

                case 38:
                    {
                        var removables = new List<DefaultAlarmSettingItem>();
                        // All DefaultAlarmSettingItem objects are collected first and removed
                        // afterwards, so the broker collection is not changed while it is
                        // enumerated.
                        foreach (DefaultAlarmSettingItem alarm in helper.Broker[typeof (DefaultAlarmSettingItem)])
                        {
                            removables.Add(alarm);
                        }
                        foreach (DefaultAlarmSettingItem alarm in removables)
                        {
                            helper.Broker.Remove(alarm);
                        }
                        return true;
                    }

                case 39: {
                    var timer = Stopwatch.StartNew();
                    // For event types with CreateAlarm set to AlarmWithSchedule, every setting
                    // that still has an AlarmSchedule is replaced through cp by a matching setting
                    // whose AlarmSchedule is null. The first loop covers mapped conditions, and
                    // the set records them so the second loop handles only conditions that have no
                    // mapping.
                    var alarmSetMappings = new HashSet<EventStateConditionDataObject>();
                    
                    // - first find/remove any alarmSchedule of each EventSettingItem of all mapped devices of all EventStateConditions
                    foreach (DeviceEventMappingDataObject mapping in helper.Broker[typeof (DeviceEventMappingDataObject)])
                    {
                        // The state's initial and default settings and the mapping's own setting
                        // are each checked. A condition reached through several mappings is
                        // corrected on the first one; after that its settings no longer pass the
                        // null checks.
                        var cond = mapping.EventStateCondition;
                        if (cond.EventType.CreateAlarm == CreateAlarm.AlarmWithSchedule)
                        {
                            var initialSetting = cond.InitialEventSetting;
                            if (initialSetting.AlarmSchedule != null)
                            {
                                bool found;
                                // cp returns a stored setting with no alarm schedule and the same
                                // log schedule, script schedule and scriptlet, or adds a new one.
                                // found tells which case happened and is written to the log. The
                                // reference is swapped rather than edited in place, so any other
                                // object that points to the old setting keeps it unchanged.
                                cond.InitialEventSetting = cp(helper.Broker, initialSetting, out found);
                                Logger.InfoFormat("Correction of '{0}' (StateCondition: '{1}') (EventType: '{2}' / '{3}') : InitialEventSetting.AlarmSchedule is reset to null. Id: '{4}' (found: {5})", mapping.DisplayName, cond.DisplayName, cond.EventType.DisplayName, cond.EventType.DeviceType, cond.InitialEventSetting.Id, found);
                            }
                            var defaultSetting = cond.DefaultEventSetting;
                            if (defaultSetting.AlarmSchedule != null)
                            {
                                bool found;
                                cond.DefaultEventSetting = cp(helper.Broker, defaultSetting, out found);
                                Logger.InfoFormat("Correction of '{0}' (StateCondition: '{1}') (EventType: '{2}' / '{3}') : DefaultEventSetting.AlarmSchedule is reset to null. Id: '{4}' (found: {5})", mapping.DisplayName, cond.DisplayName, cond.EventType.DisplayName, cond.EventType.DeviceType, cond.DefaultEventSetting.Id, found);
                            }
                            var devIniSetting = mapping.EventSetting;
                            if (devIniSetting.AlarmSchedule != null)
                            {
                                bool found;
                                mapping.EventSetting = cp(helper.Broker, devIniSetting, out found);
                                Logger.InfoFormat("Correction of '{0}' (StateCondition: '{1}') (EventType: '{2}' / '{3}') : DeviceEventSetting.AlarmSchedule is reset to null. Id: '{4}' (found: {5})", mapping.DisplayName, cond.DisplayName, cond.EventType.DisplayName, cond.EventType.DeviceType, mapping.EventSetting.Id, found);
                            }
                            alarmSetMappings.Add(cond);                            
                        }
                    }

                    // - second find&remove alarmSchedule of EventSettingItems of all unmapped EventStateConditions
                    foreach (EventStateConditionDataObject cond in helper.Broker[typeof (EventStateConditionDataObject)])
                    {
                        // Conditions already handled in the first loop are skipped. Without a
                        // mapping, only the two state-level settings need checking.
                        if (cond.EventType.CreateAlarm == CreateAlarm.AlarmWithSchedule && !alarmSetMappings.Contains(cond))
                        {
                            var initialSetting = cond.InitialEventSetting;
                            if (initialSetting.AlarmSchedule != null)
                            {
                                bool found;
                                cond.InitialEventSetting = cp(helper.Broker, initialSetting, out found);
                                Logger.InfoFormat("Correction of StateCondition: '{0}' (EventType: '{1}' / '{2}') : InitialEventSetting.AlarmSchedule is reset to null. Id: '{3}' (found: {4})", cond.DisplayName, cond.EventType.DisplayName, cond.EventType.DeviceType, cond.InitialEventSetting.Id, found);
                            }
                            var defaultSetting = cond.DefaultEventSetting;
                            if (defaultSetting.AlarmSchedule != null)
                            {
                                bool found;
                                cond.DefaultEventSetting = cp(helper.Broker, defaultSetting, out found);
                                Logger.InfoFormat("Correction of StateCondition: '{0}' (EventType: '{1}' / '{2}') : DefaultEventSetting.AlarmSchedule is reset to null. Id: '{3}' (found: {4})", cond.DisplayName, cond.EventType.DisplayName, cond.EventType.DeviceType, cond.DefaultEventSetting.Id, found);
                            }
                        }
                    }
                    
                    timer.Stop();
                    Logger.InfoFormat("Finished Migration Step {0} [{1} ms]", majorVersion, timer.ElapsedMilliseconds);
                    return true;
                }
                case 40:
                {
                    var timer = Stopwatch.StartNew();
                    // UpgradeV40 is internal and takes only a broker. Here it is wrapped in a
                    // stopwatch for the log line.
                    UpgradeV40(helper.Broker);
                    timer.Stop();
                    Logger.InfoFormat("Finished Migration Step {0} [{1} ms]", majorVersion, timer.ElapsedMilliseconds);
                    return true;
                }
            }

            // Any major version without a case is reported as not handled.
            return false;
        }

        /// <summary>
        /// Runs two local passes in a fixed order. The orphan pass reads EventConditions of every
        /// compound event, and the move pass empties those same collections. Swapping the two calls
        /// would make every EventConditionItem look orphaned and delete it.
        /// </summary>
        internal static void UpgradeV40(ObjectBroker broker)
        {
            void RemoveOrphanedEventConditionItems()
            {
                // Collects the DataObjectId of every item referenced from any compound event's
                // EventConditions into a hash set. Stored items whose id is not in it are removed.
                // Example: with items A, B and C stored and only A and C referenced, B is removed
                // and the log reports 1 of 3.
                var referencedEvtCondItemIds = broker.GetAllObjects<CompoundEventDataObject>()
                    .SelectMany(evt => evt.EventConditions.Select(evtCond => evtCond.DataObjectId))
                    .ToHashSet();
                EventConditionItem[] existingEvtCondItems = broker.GetAllObjects<EventConditionItem>().ToArray();
                EventConditionItem[] orphanedEvtCondItems = existingEvtCondItems.Where(evtCond => !referencedEvtCondItemIds.Contains(evtCond.DataObjectId)).ToArray();
                foreach (EventConditionItem evtCondItem in orphanedEvtCondItems)
                {
                    broker.Remove(evtCondItem);
                    Logger.InfoFormat("Migration to version 40: Removed orphaned EventConditionItem '{0}'.", evtCondItem.DisplayName);
                }
                Logger.InfoFormat("Migration to version 40: Removed {0} of {1} EventConditionItems.", orphanedEvtCondItems.Length, existingEvtCondItems.Length);
            }
            void MoveItemsFromEventConditionsToEventConditionItems()
            {
                foreach (CompoundEventDataObject compoundEvent in broker.GetAllObjects<CompoundEventDataObject>())
                {
                    // The items are copied to an array before Clear, so each one is added to
                    // EventConditionItems and only then is the old collection emptied. The cast
                    // requires every entry to be an EventConditionItem.
                    EventConditionItem[] movedEvtCondItems = compoundEvent.EventConditions.Cast<EventConditionItem>().ToArray();
                    foreach (EventConditionItem movedEvtCondItem in movedEvtCondItems)
                    {
                        compoundEvent.EventConditionItems.Add(movedEvtCondItem);
                    }
                    compoundEvent.EventConditions.Clear();
                    Logger.InfoFormat("Migration to version 40: Migrated {0} EventConditionItems of CompoundEventDataObject '{1}'.", movedEvtCondItems.Length, compoundEvent.DisplayName);
                }
            }

            RemoveOrphanedEventConditionItems();
            MoveItemsFromEventConditionsToEventConditionItems();
        }

        public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion)
        {
            // Maps a branch version onto this package's numbering. Only version 18 from this one
            // source branch is accepted, and it yields 17. Every other pair returns false with
            // resultingVersion -1.
            if (newMajorVersion == 18 && sourceBranch == @"1.1.4")
            {
                resultingVersion = 17;    // this reversion of version numbers was done by intention otherwise the CreateEventAndAlarmPackage-outputs must be kept in synch with package.xmls
                return true;
            }
            resultingVersion = -1;
            return false;
        }

        public void CreateAuthorization(ObjectBroker broker, DataObject newObject, UserGroupBaseDataObject userGroup)
        {
            // The two checks are independent. A new user group receives authorization for every
            // event type already in the broker, and a new event type is granted to the group
            // passed in. Any other object type adds nothing.
            if (newObject is UserGroupBaseDataObject)
            {
                foreach (EventTypeDataObject eventType in broker[typeof(EventTypeDataObject)])
                {
                    userGroup.AddAuthorization(eventType);
                }
            }

            if (newObject is EventTypeDataObject)
            {
                userGroup.AddAuthorization((EventTypeDataObject)newObject);
            }
        }

        /// <remarks>Copied from Ixdalin.Vms.Core.EventTreeDefines
        ///     because it uses ObjectBroker instead of DataRow param
        ///     </remarks>
        public static EventSettingItem GetDefaultEventSetting(EventSettingItemFactory eventSettingFactory, EventTypeDataObject eventType, ScheduleDataObject alwaysSchedule)
        {
            // Alarm and log schedules are set to alwaysSchedule only when the event type asks for
            // a default schedule; otherwise they stay null. MinimumEventTime is fixed at 500. The
            // factory's GetItem result is returned, which is what lets step 14 compare settings by
            // reference.
            EventSettingItem defaultEventSetting = new EventSettingItem();
            defaultEventSetting.AlarmSchedule = eventType.CreateAlarm == CreateAlarm.YesWithDefaultSchedule ?
                alwaysSchedule : null;
            defaultEventSetting.LogSchedule = eventType.CreateEventLogEntry == CreateEventLogEntry.YesWithDefaultSchedule ?
                alwaysSchedule : null;
            defaultEventSetting.MinimumEventTime = 500;

            return (EventSettingItem)eventSettingFactory.GetItem(defaultEventSetting);
        }

        private static EventSettingItem GetDefaultEventSetting(EventTypeDataObject eventType, ScheduleDataObject alwaysSchedule)
        {
            // Same values as the public overload, but the new item is returned directly, without a
            // factory and without being added to the broker here.
            EventSettingItem defaultEventSetting = new EventSettingItem();
            defaultEventSetting.AlarmSchedule = eventType.CreateAlarm == CreateAlarm.YesWithDefaultSchedule ?
                alwaysSchedule : null;
            defaultEventSetting.LogSchedule = eventType.CreateEventLogEntry == CreateEventLogEntry.YesWithDefaultSchedule ?
                alwaysSchedule : null;
            defaultEventSetting.MinimumEventTime = 500;
            return defaultEventSetting;
        }

        private static void SetInitialEventSettings(ObjectBroker broker)
        {
            var alwaysSchedule = broker[typeof(DefaultAlwaysScheduleDataObject)].GetFirst<ScheduleDataObject>();

            var rootNode = (EventTreeRootNodeDataObject)broker[typeof(EventTreeRootNodeDataObject)].GetFirst();

            List<EventSettingItem> eventSettings = new List<EventSettingItem>();
            // Takes a snapshot of the EventSettingItems that exist before the loop. Only these are
            // candidates for sharing, so a setting newly built for one event type is not reused
            // for the next one.
            foreach (EventSettingItem evSetting in broker[typeof(EventSettingItem)])
            {
                eventSettings.Add(evSetting);
            }

            // Every child of the root is cast to EventTypeDataObject, and every child of an event
            // type to EventStateConditionDataObject. Any other node type at either level throws
            // InvalidCastException.
            foreach (EventTypeDataObject eventType in rootNode.Children)
            {
                // try to find shareable settings
                var initialSetting = GetDefaultEventSetting(eventType, alwaysSchedule);
                // A stored setting is shared when its alarm, log and script schedules and its
                // scriptlet all match the default for this event type; MinimumEventTime is not
                // compared. Example: an event type that logs with the default schedule but raises
                // no alarm matches a setting with LogSchedule set to always and AlarmSchedule
                // null.
                var sharedSetting = eventSettings.Find(obj =>
                                                       EqualsDataObject(obj.AlarmSchedule, initialSetting.AlarmSchedule)
                                                       && EqualsDataObject(obj.LogSchedule, initialSetting.LogSchedule)
                                                       && EqualsDataObject(obj.ScriptSchedule, initialSetting.ScriptSchedule)
                                                       && EqualsDataObject(obj.ReferencedScriptlet, initialSetting.ReferencedScriptlet)
                                                       );
                // All state conditions of one event type receive the same setting object.
                var applyableSetting = sharedSetting ?? initialSetting;

                foreach (EventStateConditionDataObject eventState in eventType.Children)
                {
                    eventState.InitialEventSetting = applyableSetting;
                }
            }
        }

        /// <summary>
        /// Creates the initial event settings for dataObjectArg.
        /// </summary>
        /// <param name="broker">
        /// The cached broker.
        /// New mappings are added to this broker.
        /// </param>
        /// <param name="dataObjectArg">Checks this data object for every event state if they are mappable. It must
        /// implement the interface CoreDataObject or EventStateConditionDataObject otherwise it will skip this object.</param>
        public static void CreateInitialEventSettings(IObjectBroker broker, DataObject dataObjectArg, IEventDataObjectFilter eventDataObjectFilter)
        {
            // Entry point when an object is created, and anything that is not a CoreDataObject is
            // ignored. A state condition that passed that check clears the per-type cache and is
            // set up for existing devices. Any other object gets mappings for the state conditions
            // whose event types apply to its type.
            var dataObject = dataObjectArg as CoreDataObject;
            if (dataObject == null)
            {
                return;
            }

            // EventStateConditionDataObjects are only set up, timer event mappings are not set up
            EventStateConditionDataObject eventStateCondition = dataObjectArg as EventStateConditionDataObject;
            if (eventStateCondition != null)
            {
                EventStateConditionsCache.Clear();
                SetupEventStateConditionDataObject(broker, eventStateCondition);
                return;
            }

            // The list comes from the per-type cache, which is filled once per type for as long as
            // the same broker is passed in.
            IEnumerable<EventStateConditionDataObject> eventStateConditions = GetEventStateConditions(broker, dataObject.GetType());

            CreateInitialEventSettings(broker, dataObject, eventStateConditions, eventDataObjectFilter);
        }

        public static void CreateInitialSpecialEventSettings(IObjectBroker broker, DataObject dataObjectArg,
                                                             IEventDataObjectFilter eventDataObjectFilter)
        {
            // Adds mappings only for special events that are not yet mapped to this device. The
            // set of already mapped conditions is built from the device's current mappings.
            // Conditions the filter does not mark as special are dropped by the Where clause
            // below.
            var dataObject = dataObjectArg as CoreDataObject;
            if (dataObject == null)
            {
                return;
            }
            // find only existing event state conditions

            HashSet<EventStateConditionDataObject> existingEventStateConditions = new HashSet<EventStateConditionDataObject>(broker[typeof (DeviceEventMappingDataObject)].Filter("Device", dataObject).Cast<DeviceEventMappingDataObject>().Select(m => m.EventStateCondition));
            IEnumerable<EventStateConditionDataObject> eventStateConditions = GetEventStateConditions(broker, dataObject.GetType()).Where(
                c => eventDataObjectFilter.IsSpecialEvent(c.EventType.Name) && !existingEventStateConditions.Contains(c));

            CreateInitialEventSettings(broker, dataObject, eventStateConditions, eventDataObjectFilter);
        }
    
        private static void CreateInitialEventSettings(IObjectBroker broker, CoreDataObject dataObject, IEnumerable<EventStateConditionDataObject> eventStateConditions, IEventDataObjectFilter eventDataObjectFilter)
        {
            // For each candidate condition the filter decides whether the event type applies to
            // this device. On an alarm trigger match, the initial setting is switched to an
            // alarm-enabled one before the mapping is created, so CreateEventMapping sees the
            // updated InitialEventSetting. The always schedule is fetched from the broker at most
            // once, on the first trigger match.
            Stopwatch sw = Stopwatch.StartNew();
            bool timeConsuming = false;
            Type newObjectType = dataObject.GetType();

            DefaultAlwaysScheduleDataObject alwaysSchedule = null;

            foreach (EventStateConditionDataObject evStateCond in eventStateConditions)
            {
                // check if mappable
                if (eventDataObjectFilter.EventTypeMatchesDevice(evStateCond.EventType.Name, dataObject))
                {
                    timeConsuming = true;
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat(@"create device mapping for device '{0}'({1}) eventType '{2}' ({3},{4}) state condition '{5}' ({6})", dataObject, newObjectType.Name, evStateCond.EventType.DisplayName, evStateCond.EventType.DeviceDataObject, evStateCond.EventType.Name, evStateCond.DisplayName, evStateCond.StateCondition);
                    }
                    if (MatchEventStateForTriggerAlarm(evStateCond, newObjectType))
                    {
                        if (alwaysSchedule == null)
                        {
                            alwaysSchedule = broker.GetFirst<DefaultAlwaysScheduleDataObject>();
                        }
                        // enable alarm settings
                        EnableAlarmOfInitialSetting(broker, evStateCond, dataObject, alwaysSchedule);
                    }

                    // create event mapping
                    CreateEventMapping(broker, dataObject, evStateCond);
                }
            }

            // The duration is logged at Info level only when at least one condition matched the
            // device.
            if (timeConsuming)
            {
                Logger.InfoFormat(@"Duration for device '{0}': {1} msec {2}", dataObject,sw.ElapsedMilliseconds, newObjectType);
            }
        }

        public static void RemoveSpecialEventSettings(IObjectBroker broker, CoreDataObject device, IEventDataObjectFilter eventDataObjectFilter)
        {
            // Removes the device's mappings whose event type the filter no longer matches to the
            // device. mappingsChecked counts the removed mappings for the debug line.
            Stopwatch sw = Stopwatch.StartNew();
            int mappingsChecked = 0;

            foreach (DeviceEventMappingDataObject strgMap in broker[typeof(DeviceEventMappingDataObject)].Filter("Device", device))
            {
                if (!eventDataObjectFilter.EventTypeMatchesDevice(strgMap.EventStateCondition.EventType.Name, device))
                {
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat(@"remove event mapping for device '{0}'({1}) eventType '{2}' ({3},{4}) state condition '{5}' ({6})", device, device.GetType().Name, strgMap.EventStateCondition.EventType.DisplayName, strgMap.EventStateCondition.EventType.DeviceDataObject, strgMap.EventStateCondition.EventType.Name, strgMap.EventStateCondition.DisplayName, strgMap.EventStateCondition.StateCondition);
                    }
                    ++mappingsChecked;
                    broker.Remove(strgMap);
                }
            }
            Logger.DebugFormat(@"time for removing {0} buffered storage event mappings {1} ms", mappingsChecked, sw.ElapsedMilliseconds);
        }

        private static void CreateEventMapping(IObjectBroker broker, DataObject newObject, EventStateConditionDataObject eventStateCondition)
        {
            var initialSetting = eventStateCondition.InitialEventSetting;
            var defaultSetting = eventStateCondition.DefaultEventSetting;
            // A mapping is stored only when the state's initial setting differs from its default
            // in alarm schedule, log schedule, script schedule or scriptlet; MinimumEventTime is
            // not compared. When all four match, nothing is added. A new mapping references
            // InitialEventSetting itself and has CloneIndex 0.
            if (!EqualsDataObject(initialSetting.AlarmSchedule, defaultSetting.AlarmSchedule)
                || !EqualsDataObject(initialSetting.LogSchedule, defaultSetting.LogSchedule)
                || !EqualsDataObject(initialSetting.ScriptSchedule, defaultSetting.ScriptSchedule)
                || !EqualsDataObject(initialSetting.ReferencedScriptlet, defaultSetting.ReferencedScriptlet))
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat(@"create mapping object '{0}'(alarm schedule '{1}' '{2}', logschedule '{3}' '{4}', script schedule '{5}' '{6}')",
                        eventStateCondition.EventType.Name, ScheduleName(initialSetting.AlarmSchedule), ScheduleName(defaultSetting.AlarmSchedule), ScheduleName(initialSetting.LogSchedule), ScheduleName(defaultSetting.LogSchedule), ScheduleName(initialSetting.ScriptSchedule), ScheduleName(defaultSetting.ScriptSchedule));
                }
                DeviceEventMappingDataObject eventMapping = new DeviceEventMappingDataObject
                {
                    EventStateCondition = eventStateCondition,
                    Device = (CoreDataObject)newObject,
                    EventSetting = eventStateCondition.InitialEventSetting,
                    CloneIndex = 0, 
                };
                broker.Add(eventMapping);
            }
        }

        private static void SetupEventStateConditionDataObject(IObjectBroker broker, EventStateConditionDataObject eventStateCondition)
        {
            // Runs only when the condition appears in the alarm trigger table for the event type's
            // device type. Every stored device of that type then gets the alarm-enabled initial
            // setting and a mapping. ToArray takes a snapshot of the devices, because mappings are
            // added during the loop.
            if (MatchEventStateForTriggerAlarm(eventStateCondition,
                Type.GetType(eventStateCondition.EventType.DeviceDataObject)))
            {
                DefaultAlwaysScheduleDataObject alwaysSchedule = broker.GetFirst<DefaultAlwaysScheduleDataObject>();

                foreach (DataObject device in broker[System.Type.GetType(eventStateCondition.EventType.DeviceDataObject)].ToArray())
                {
                    // enable alarm settings
                    EnableAlarmOfInitialSetting(broker, eventStateCondition, device, alwaysSchedule);

                    // create event mapping
                    CreateEventMapping(broker, device, eventStateCondition);
                }
            }
        }

        /// <summary>
        /// Log helper that shows a null schedule as never.
        /// </summary>
        private static string ScheduleName(ScheduleDataObject scheduleDo)
        {
            if (scheduleDo == null)
            {
                return "never";
            }
            return scheduleDo.DisplayName;
        }

        private static IEnumerable<EventStateConditionDataObject> FindEventStateConditions(IObjectBroker broker, Type dataObjectType)
        {
            // Lazy iterator over the tree. An event type applies when the type named by
            // DeviceDataObject resolves and is assignable from dataObjectType, so an event type
            // declared for a base class or interface also covers derived device types. Names that
            // Type.GetType cannot resolve give null and are skipped.
            EventTreeRootNodeDataObject rootNode = broker.GetFirst<EventTreeRootNodeDataObject>();
            foreach (EventTypeDataObject eventType in rootNode.Children)
            {
                Type deviceType = Type.GetType(eventType.DeviceDataObject);
                if (deviceType != null && deviceType.IsAssignableFrom(dataObjectType))
                {
                    foreach (EventStateConditionDataObject eventState in eventType.Children)
                    {
                        yield return eventState;
                    }
                }
            }
        }

        /// <summary>
        /// Per-type cache of applicable state conditions. It is static and is filled once per type.
        /// It is cleared when another broker is used or when a state condition is set up through
        /// CreateInitialEventSettings.
        /// </summary>
        private static readonly Dictionary<Type, IList<EventStateConditionDataObject>> EventStateConditionsCache = new Dictionary<Type, IList<EventStateConditionDataObject>>();

        /// <summary>
        /// Broker the cache was filled from, compared by reference in GetEventStateConditions.
        /// </summary>
        private static IObjectBroker eventStateConditionsCacheBroker;

        private static IList<EventStateConditionDataObject> GetEventStateConditions(IObjectBroker broker, Type dataObjectType)
        {
            IList<EventStateConditionDataObject> result;
            // The whole cache is dropped when a different broker instance is passed in, so entries
            // from two brokers never mix.
            if (!ReferenceEquals(eventStateConditionsCacheBroker, broker))
            {
                EventStateConditionsCache.Clear();
                eventStateConditionsCacheBroker = broker;
            }
            if (!EventStateConditionsCache.TryGetValue(dataObjectType, out result))
            {
                // ToList runs the lazy iterator once, so later calls for the same type return the
                // stored list without walking the tree again.
                result = FindEventStateConditions(broker, dataObjectType).ToList();
                EventStateConditionsCache.Add(dataObjectType, result);
            }
            return result;
        }

        private static bool EqualsDataObject(DataObject dataObject1, DataObject dataObject2)
        {
            // Two nulls count as equal and a single null as unequal. Otherwise the data object's
            // own Equals decides.
            if (dataObject1 == null && dataObject2 == null)
            {
                return true;
            }
            if (dataObject1 == null || dataObject2 == null)
            {
                return false;
            }
            return dataObject1.Equals(dataObject2);
        }

        private static void EnableAlarmOfInitialSetting(IObjectBroker broker, EventStateConditionDataObject eventStateCondition, DataObject device, DefaultAlwaysScheduleDataObject alwaysSchedule)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat(@"modify initial setting of '{0}'({1}) eventType '{2}' ({3},{4}) state condition '{5}' ({6})", device, device.GetType(), eventStateCondition.EventType.DisplayName, eventStateCondition.EventType.DeviceDataObject, eventStateCondition.EventType.Name, eventStateCondition.DisplayName, eventStateCondition.StateCondition);
            }
            var initialSetting = eventStateCondition.InitialEventSetting;
            
            // Only an initial setting with no alarm schedule is changed. It is replaced by a
            // setting that has the always schedule as alarm and keeps the current log schedule,
            // script schedule and scriptlet. An existing EventSettingItem with exactly these four
            // values is reused; otherwise a new one is built. Example: initial log S with no alarm
            // becomes alarm always with log S. The change applies to the state condition, so it
            // affects every device that later uses this condition's initial setting.
            if (initialSetting.AlarmSchedule == null)
            {
                // Initialize alarm settings with current log settings
                EventSettingItem alarm = null;
                foreach (EventSettingItem evSetting in broker[typeof(EventSettingItem)])
                {
                    if (EqualsDataObject(evSetting.AlarmSchedule, alwaysSchedule)
                        && EqualsDataObject(evSetting.LogSchedule, initialSetting.LogSchedule)
                        && EqualsDataObject(evSetting.ScriptSchedule, initialSetting.ScriptSchedule)
                        && EqualsDataObject(evSetting.ReferencedScriptlet, initialSetting.ReferencedScriptlet))
                    {
                        alarm = evSetting;
                        break;
                    }
                }
                if (alarm == null)
                {
                    alarm = new EventSettingItem
                    {
                        AlarmSchedule = alwaysSchedule,
                        LogSchedule = initialSetting.LogSchedule,
                        ScriptSchedule = initialSetting.ScriptSchedule,
                        ReferencedScriptlet = initialSetting.ReferencedScriptlet,
                    };
                }
                eventStateCondition.InitialEventSetting = alarm;
            }
        }

        private static bool MatchEventStateForTriggerAlarm(EventStateConditionDataObject eventStateCondition, Type deviceType)
        {
            ISet<string> devices;
            // Looks up the event type Name and StateCondition pair in AlarmTriggers and checks the
            // device type's simple Name, without namespace, against the listed class names.
            // Example: ConnectionStateId with Disconnected and a type named
            // VcsEncoderDeviceDataObject gives true. The same type with NotAuthorized gives false,
            // because that entry lists only TrsDataObject.
            if (!AlarmTriggers.TryGetValue(Tuple.Create(eventStateCondition.EventType.Name, eventStateCondition.StateCondition), out devices))
            {
                return false;
            }

            return devices.Contains(deviceType.Name);
        }

        private static ISet<string> CreateTypeList(params string[] classNames)
        {
            // A HashSet makes each Contains check on the class names a hash lookup.
            return new HashSet<string>(classNames);
        }

        /// <summary>
        /// default malfunction relay trigger events list
        /// </summary>
        /// <remarks>
        /// State Changes	Trigger events per device type
        /// - Camera Device 
        ///     - connection
        ///         - state / none
        ///         - auth / none
        ///     - state
        ///         - loss / RereocrdLossd
        ///         - resurfaced / none
        ///     - adjustment
        ///         - adjusted / none
        ///         - deadjusted / 
        ///     - compromise / none
        /// - Encoding Device / Decoder Device
        ///     - connection
        ///         - state / none
        ///         - auth / none
        ///     - storage
        ///         - good / none
        ///         - failure / 
        ///     - signal
        ///         - present / none
        ///         - not present / 
        ///     - recording
        ///         - status / none
        /// - VRM
        ///     - connection
        ///         - state / none
        ///         - auth / none
        ///     - license
        ///         - valid / none
        ///         - invalid / 
        ///         - unknown / 
        /// - DVR
        ///     - connection
        ///         - state / none
        ///         - auth / none
        ///     - signal
        ///         - present / none
        ///         - not present / 
        ///     - software
        ///         - InCompatible / 
        /// - Partner NVR
        ///     - connection
        ///         - state / none
        ///         - auth / none
        ///     - backup
        ///         - finish / none
        ///         - fail / 
        ///     - physicaldisk
        ///         - ok / none
        ///         - fail / 
        ///         - full / 
        ///     - dibos
        ///         - created / none 
        /// - GARTEVO & Workstations
        ///     - connection
        ///         - state / none
        ///         - auth / none
        /// - LUN Device
        ///     - connection
        ///         - state / none
        ///         - auth / none
        ///     - format
        ///         - formatted / none
        ///         - NOT formatted / 
        /// - ADAM
        ///     - connection
        ///         - state / none
        ///         - auth / none
        ///     - input
        ///         - ok / none
        ///         - fail / 
        ///     - relay
        ///         - ok / none
        ///         - fail / 
        /// - Goen VInput
        ///     - connection
        ///         - state / none
        ///         - auth / none
        ///     - input
        ///         - ok / none
        ///         - fail / 
        /// - BGA/SVR
        ///     - error
        ///         - available / none
        ///         - none / 
        /// </remarks>
        public static readonly TriggerEventDataObject[] DefaultMalfunctionRelayTriggerEvents = new[]
        {
            new TriggerEventDataObject(null,"ConnectionStateId", @"Disconnected"),
            new TriggerEventDataObject(null, "ConnectionStateId", @"NotAuthorized"),
            new TriggerEventDataObject(@"Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VcsAdapter.VcsVideoDevice, Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService", "SignalPresenceId",@"NotPresent"),
            new TriggerEventDataObject(@"Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VcsAdapter.VcsVideoDevice, Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService", "AdjustmentStateId",@"Deadjusted"),
            new TriggerEventDataObject(@"Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VcsAdapter.VcsVideoDevice, Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService", "StorageStateId",@"Failure"),
            new TriggerEventDataObject(@"Ixdalin.Vms.Server.AllegiantCamera, Ixdalin.Vms.Server.AllegiantAdapter", "SignalPresenceId",@"NotPresent"),
            new TriggerEventDataObject(@"Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VrmAdapter.VrmDevice, Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService", "VrmLicenseStateId",@"Invalid"),
            new TriggerEventDataObject(@"Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VrmAdapter.VrmDevice, Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService", "VrmLicenseStateId",@"Unknown"),
            new TriggerEventDataObject(@"Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VrmAdapter.VrmDevice, Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService", "VrmTypeStateId",@"WrongType"),
            new TriggerEventDataObject(@"Ixdalin.Vms.Server.DvrServer, Ixdalin.Vms.Server.DvrAdapter", "SoftwareIncompatibilityId", @"StateNotOk"),
            new TriggerEventDataObject(@"Ixdalin.Vms.Server.NVR, Ixdalin.Vms.Server.NVRAdapter", "BackupFailedId",string.Empty),
            new TriggerEventDataObject(@"Ixdalin.Vms.Server.NVR, Ixdalin.Vms.Server.NVRAdapter", "DiskFailedId",string.Empty),
            new TriggerEventDataObject(@"Ixdalin.Vms.Server.NVR, Ixdalin.Vms.Server.NVRAdapter", "DiskFullId",string.Empty),
            new TriggerEventDataObject(@"Ixdalin.Vms.Server.NVR, Ixdalin.Vms.Server.NVRAdapter", "DibosEventId",string.Empty),
            new TriggerEventDataObject(@"Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VrmAdapter.LunDevice, Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService", "LunFormattingStateId",@"NotFormatted"),
            new TriggerEventDataObject(@"Ixdalin.Vms.Server.AdamInputDevice, Ixdalin.Vms.Server.AdamAdapter", "InputStateId",@"Error"),
            new TriggerEventDataObject(@"Ixdalin.Vms.Server.AdamRelayDevice, Ixdalin.Vms.Server.AdamAdapter", "RelayStateId",@"Error"),
            new TriggerEventDataObject(@"Ixdalin.Vms.Server.VirtualInput, Ixdalin.Vms.Server.VirtualInputsAdapter","InputStateId", @"Error"),
            new TriggerEventDataObject(@"Ixdalin.Vms.Server.SystemEventDevice, Ixdalin.Vms.Server.SystemAdapter","SystemErrorEventId", string.Empty),
            new TriggerEventDataObject(@"Ixdalin.Vms.Server.TaskScheduleMgr.BackupNotifierDevice, Ixdalin.Vms.Server.TaskScheduleMgr","BackupFailedId", string.Empty),
            new TriggerEventDataObject(@"Ixdalin.Vms.Server.TaskScheduleMgr.BackupNotifierDevice, Ixdalin.Vms.Server.TaskScheduleMgr","BackupCameraFailedId", string.Empty),
            new TriggerEventDataObject(@"Ixdalin.Vms.Server.Trs.TrsDevice, Ixdalin.Vms.Server.Trs.TrsAdapter","TrsErrorEventId", string.Empty),
        };

        /// <summary>
        /// Keys are event type Name plus StateCondition, with an empty string for events without a
        /// state. Values are simple class names compared with Type.Name. Tuple keys compare by
        /// value, so a new tuple holding the same two strings finds its entry.
        /// </summary>
        private static readonly IDictionary<Tuple<string, string>, ISet<string>> AlarmTriggers = new Dictionary<Tuple<string, string>, ISet<string>>
        {
            { Tuple.Create("BufferStorageOverflowEventId", ""),
                CreateTypeList("VcsCameraDataObject")},
            { Tuple.Create("BufferStorageStateId", "Critical"),
                CreateTypeList("VcsCameraDataObject")},
            { Tuple.Create("BufferStorageStateId", "Failure"),
                CreateTypeList("VcsCameraDataObject")},
            { Tuple.Create("ConnectionStateId", "Disconnected"),
                CreateTypeList(
                    "VrmDataObject",
                    "SecondaryVrmDataObject",
                    "PrimaryFailoverVrmDataObject",
                    "SecondaryFailoverVrmDataObject",
                    "VrmStorage",
                    "VcsEncoderDeviceDataObject",
                    "VcsDecoderDeviceDataObject",
                    "DvrServerDeviceDataObject",
                    "TattileCameraDataObject",
                    "AccessControlSystemDeviceDataObject",
                    "TrsDataObject")},
            { Tuple.Create("ConnectionStateId", "NotAuthorized"),
                CreateTypeList("TrsDataObject")},
            { Tuple.Create("TrsOperationStateId", "Failed"),
                CreateTypeList("TrsDataObject", "TrsVideoStreamDataObject")},
            { Tuple.Create("LunFormattingStateId", "NotFormatted"),
                CreateTypeList("VrmLune")},
            { Tuple.Create("SignalPresenceId", "NotPresent"),
                CreateTypeList("DvrCameraDataObject", "VcsCameraDataObject", "OnvifCameraDataObject")},
            { Tuple.Create("StorageStateId", "Failure"),
                CreateTypeList("AnyCameraDataObject", "VcsCameraDataObject", "OnvifCameraDataObject")},
            { Tuple.Create("SecondaryStorageStateId", "Failure"),
                CreateTypeList("VcsCameraDataObject")},
            { Tuple.Create("VrmLicenseStateId", "Invalid"),
                CreateTypeList("VrmDataObject", "SecondaryVrmDataObject", "PrimaryFailoverVrmDataObject", "SecondaryFailoverVrmDataObject")},
            { Tuple.Create("AlarmStateId", "Alarm"),
                CreateTypeList("IntrusionPanelPointDataObject")},
            { Tuple.Create("DoorLeftOpenedStateId", "Alarm"),
                CreateTypeList("IntrusionPanelPointDataObject")},
            { Tuple.Create("KeypadPanicAlarmStateId", "Alarm"),
                CreateTypeList("IntrusionPanelPointDataObject")},
            { Tuple.Create("FireAlarmStateId", "Alarm"),
                CreateTypeList("IntrusionPanelPointDataObject")},
            { Tuple.Create("GasAlarmStateId", "Alarm"),
                CreateTypeList("IntrusionPanelPointDataObject")},
            { Tuple.Create("MedicalAlarmStateId", "Alarm"),
                CreateTypeList("IntrusionPanelPointDataObject")},
            { Tuple.Create("RecordingMonitorStateId", "RecordingLoss"),
                CreateTypeList("VcsCameraDataObject")},
            { Tuple.Create("SecondaryRecordingMonitorStateId", "RecordingLoss"),
                CreateTypeList("VcsCameraDataObject")},
        };

        public static void CreateDefaultMalfunctionRelayTriggerEvent(IObjectBroker broker, EventTypeDataObject eventTypeDataObject)
        {
            // Adds default malfunction relay trigger events for one event type to the broker's
            // first MalfunctionRelayDataObject. An entry of DefaultMalfunctionRelayTriggerEvents
            // applies when its device type name is null or empty, meaning any device type, or
            // equals the event type's DeviceType, and when its event type id equals the event
            // type's Name.
            MalfunctionRelayDataObject mwt = broker[typeof(MalfunctionRelayDataObject)].GetFirst<MalfunctionRelayDataObject>();

            TriggerEventDataObject[] malfunctionRelayTriggerEvents =
                Array.FindAll<TriggerEventDataObject>(DefaultMalfunctionRelayTriggerEvents,
                item => (string.IsNullOrEmpty(item.DeviceTypeName) ||
                         item.DeviceTypeName == eventTypeDataObject.DeviceType)
                        && item.EventTypeId == eventTypeDataObject.Name);

            // Event types without a matching default entry get no trigger.
            if (malfunctionRelayTriggerEvents.Length == 0)
            {
                return;
            }
            
            // error if configuration is wrong
            if (string.IsNullOrEmpty(malfunctionRelayTriggerEvents[0].StateCondition)
                && eventTypeDataObject.Children.Count != 1 
                && malfunctionRelayTriggerEvents.Length != 1)
            {
                // Thrown only when all three conditions hold: the first matched entry has no state
                // condition, the event type does not have exactly one child, and more than one
                // entry matched.
                throw new InvalidOperationException(@"Incorrect EventAndAlarmPackage.DefaultMalfunctionRelayTriggerEvents configuration. ");
            }

            // event type without event state conditions
            if (string.IsNullOrEmpty(malfunctionRelayTriggerEvents[0].StateCondition))
            {
                // An empty state condition on the first entry means the event type as a whole is
                // the trigger, so one trigger with an empty condition is added.
                mwt.TriggerEvents.Add(new TriggerEventDataObject(
                    eventTypeDataObject.DeviceType,
                    eventTypeDataObject.Name, 
                    string.Empty));
            }
            else
            {
                // add event type and event types state conditions according to default malfunction relay trigger event array
                foreach (EventTreeNodeDataObject eventSubType in eventTypeDataObject.Children)
                {
                    EventStateConditionDataObject stateCondition = eventSubType as EventStateConditionDataObject;
                    if (stateCondition != null)
                    {
                        // Each state condition child is matched against the entries by its
                        // StateCondition string, and each hit adds a trigger for the event type's
                        // DeviceType. Example: ConnectionStateId with children Connected,
                        // Disconnected and NotAuthorized matches the two any-device entries and
                        // adds triggers for Disconnected and NotAuthorized only.
                        TriggerEventDataObject defaultTriggerEvent = Array.Find<TriggerEventDataObject>(malfunctionRelayTriggerEvents,
                         item => item.StateCondition == stateCondition.StateCondition);

                        if (defaultTriggerEvent != null)
                        {
                            mwt.TriggerEvents.Add(new TriggerEventDataObject(
                                eventTypeDataObject.DeviceType,
                                defaultTriggerEvent.EventTypeId,
                                defaultTriggerEvent.StateCondition));
                        }
                    }
                }
            }
        }

        private static EventTypeDataObject FindEventTypeDataObject(ObjectBroker broker, string name, string deviceTypeNamespace)
        {
            // Returns the first event type with the exact Name whose DeviceType starts with the
            // given prefix, or null. Step 31 uses it to find its event types.
            foreach (EventTypeDataObject eventType in broker[typeof(EventTypeDataObject)])
            {
                if (eventType.Name == name && eventType.DeviceType.StartsWith(deviceTypeNamespace))
                {
                    return eventType;
                }
            }
            return null;
        }

        public static void CreateDefaultPrioritySet(EventTypeDataObject eventType)
        {
            // Builds a priority set named from resources and linked back to the event type, with
            // priority 5 for each state condition child; other child types are skipped. The event
            // type then points to the new set.
            EventTypePrioritiesDataObject eventPriorities = new EventTypePrioritiesDataObject(Res.DefaultPrioritySetName);
            eventPriorities.LinkedEventType = eventType;
            foreach (EventTreeNodeDataObject eventSpecific in eventType.Children)
            {
                var evStCond = eventSpecific as EventStateConditionDataObject;
                if (evStCond != null)
                {
                    eventPriorities.Priorities.Add(new StateConditionPriorityDataObject(5, evStCond));
                }
            }
            eventType.PrioritySet = eventPriorities;
        }

        private static bool AllPrioritiesHaveSameValue(EventTypePrioritiesDataObject eventTypePrios, int value)
        {
            // A set with no priorities also returns true, since no entry can differ.
            foreach (StateConditionPriorityDataObject state in eventTypePrios.Priorities)
            {
                if (state.Priority != value)
                    return false;
            }
            return true;
        }

        internal static EventSettingItem cp(ObjectBroker broker, EventSettingItem bluePrint, out bool found)
        {
            // Finds or creates an EventSettingItem equal to bluePrint except that AlarmSchedule is
            // null. The first matching stored setting wins and sets found to true. Otherwise a new
            // item with the blueprint's log schedule, script schedule and scriptlet is added to
            // the broker, and found stays false. MinimumEventTime is neither compared nor copied.
            EventSettingItem setting = null;
            found = false;
            foreach (EventSettingItem evSetting in broker[typeof(EventSettingItem)])
            {
                if (EqualsDataObject(evSetting.AlarmSchedule, null)
                    && EqualsDataObject(evSetting.LogSchedule, bluePrint.LogSchedule)
                    && EqualsDataObject(evSetting.ScriptSchedule, bluePrint.ScriptSchedule)
                    && EqualsDataObject(evSetting.ReferencedScriptlet, bluePrint.ReferencedScriptlet))
                {
                    setting = evSetting;
                    found = true;
                    break;
                }
            }
            if (setting == null)
            {
                setting = new EventSettingItem
                {
                    AlarmSchedule = null,
                    LogSchedule = bluePrint.LogSchedule,
                    ScriptSchedule = bluePrint.ScriptSchedule,
                    ReferencedScriptlet = bluePrint.ReferencedScriptlet,
                };
                broker.Add(setting);
            }
            return setting;
        }

        private class DataObjectVersionComparer<T> : IComparer<T> where T : DataObject
        {
            /// <summary>
            /// Sorts data objects so the one with the newest stored history version comes first.
            /// Nulls sort ahead of everything. An object without history counts as int.MaxValue and
            /// so sorts ahead of any object that has history.
            /// </summary>
            private ObjectBroker broker;

            public DataObjectVersionComparer(ObjectBroker broker)
            {
                this.broker = broker;
            }

            public int Compare(T x, T y)
            {
                if (x == null && y == null)
                {
                    return 0;
                }
                if (x == null)
                {
                    return -1;
                }
                if (y == null)
                {
                    return 1;
                }

                ElementVersion xVersion = (ElementVersion)int.MaxValue;
                ElementVersion yVersion = (ElementVersion)int.MaxValue;

                // Only the last entry of each history is compared.
                var xHistory = broker.GetObjectHistory(x);
                var yHistory = broker.GetObjectHistory(y);

                if (xHistory.Length != 0)
                {
                    xVersion = xHistory[xHistory.Length - 1];
                }
                if (yHistory.Length != 0)
                {
                    yVersion = yHistory[yHistory.Length - 1];
                }
                if (xVersion == yVersion) { return 0; }
                // A larger version returns -1, which gives descending order. Equal versions return
                // 0, and List.Sort leaves their relative order undefined.
                return (xVersion > yVersion) ? -1 : 1;
            }
        }

        private class EqualMappingsV34 : IEqualityComparer<DeviceEventMappingDataObject>
        {
            /// <summary>
            /// Two mappings count as duplicates when device, event setting and state condition have
            /// the same DataObjectId. CloneIndex is not part of the comparison.
            /// </summary>
            public bool Equals(DeviceEventMappingDataObject x, DeviceEventMappingDataObject y)
            {
                return x.Device.DataObjectId == y.Device.DataObjectId
                       && x.EventSetting.DataObjectId == y.EventSetting.DataObjectId
                       && x.EventStateCondition.DataObjectId == y.EventStateCondition.DataObjectId;
            }

            public int GetHashCode(DeviceEventMappingDataObject obj)
            {
                // XOR of the hash codes of the three referenced objects.
                return obj.Device.GetHashCode() ^ obj.EventSetting.GetHashCode() ^
                       obj.EventStateCondition.GetHashCode();
            }
        }

        public static Dictionary<CameraDataObject, int> GetEventAlarmDurations(ObjectBroker broker)
        {
                // Returns, per camera, the largest PrealarmDuration among alarm settings that are
                // not DefaultAlarmSettingItem, override their duration settings, and record the
                // camera while SecondaryRecording is enabled. A camera starts at 0 when first
                // seen. Example: two such settings on one camera with prealarm 10 and 30 give 30.
                // A camera seen only with a prealarm of 0 or less is listed with 0.
                Dictionary<CameraDataObject, int> maxDurations = new Dictionary<CameraDataObject, int>();
                foreach (AlarmSettingItem alarmSettings in broker[typeof(AlarmSettingItem)])
                {
                    if (alarmSettings is DefaultAlarmSettingItem) { continue; }
                    if (alarmSettings.OverrideDurationSettings)
                    {
                        foreach (AlarmCameraItem item in alarmSettings.AlarmCameraSettings)
                        {
                            if (item.Recording && item.Camera.EnabledDualRecording == DualRecordingEnum.SecondaryRecording)
                            {
                                int value;
                                // TryGetValue leaves value at 0 when the camera is new, so the
                                // first entry for a camera is stored as 0 before the comparison
                                // below.
                                if(!maxDurations.TryGetValue(item.Camera, out value))
                                {
                                    maxDurations.Add(item.Camera, value);
                                }
                                Logger.DebugFormat(@"camera {0} event {1} duration {2} alarm duration {3}",item.Camera != null?item.Camera.DisplayName:string.Empty, alarmSettings.Title, value, alarmSettings.PrealarmDuration);
                                if (value < alarmSettings.PrealarmDuration)
                                {
                                    value = alarmSettings.PrealarmDuration;
                                }
                                maxDurations[item.Camera] = value;
                            }
                        }
                    }
                }
                return maxDurations;
        }
    }
}
