/*
 * Describes one reusable set of event handling settings: a minimum event time, script text, a
 * referenced scriptlet, and three schedules for scripts, logging and alarms.
 * EventSettingEqualityProvider compares settings by these six members. That comparison lets
 * EventSettingItemFactory hand out one shared instance among equal settings. Values live in the
 * inherited indexer, keyed by the current accessor.
 */
using System;
using System.Reflection;
using Ixdalin.Utilities;
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.Schedules;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    /// <summary>
    /// This data class represents one set of event settings
    /// </summary>
    [DataClass(typeof(EventAndAlarmPackage), TypeKey = "EventSettingItem_1_1")]
    public class EventSettingItem : DataObject, IEventSettingItem
    {
        #region DataMembers

        [DataMember]
        public int MinimumEventTime
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string ScriptInfo
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public ScriptletObject ReferencedScriptlet
        {
            get { return (ScriptletObject)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// The three schedules are separate members, so script, log and alarm timing can each point
        /// to a different schedule object.
        /// </summary>
        [DataMember]
        public ScheduleDataObject ScriptSchedule
        {
            get { return (ScheduleDataObject)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public ScheduleDataObject LogSchedule
        {
            get { return (ScheduleDataObject)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public ScheduleDataObject AlarmSchedule
        {
            get { return (ScheduleDataObject)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        #endregion

        #region IEventSettingItem Members

        public Guid Id
        {
            // Id is the object id from DataObject.GetObjectId, cast to Guid. The cast throws if
            // that id is null or of another type.
            get { return (Guid)GetObjectId(this); }
        }

        #endregion
    }
}
