/*
 * Represents one state condition under an event type and supplies the alarm settings used for it.
 * The EventType member also serves as the Composite owner, which StateConditionFactory reads to
 * build its lookup key. Alarm defaults come from DefaultAlarmSettingItem when one is set.
 * DefaultAlarmSetting builds a fresh transient copy of them on every read, and the title falls
 * back to the node's display name.
 */
using System.Reflection;
using ObjectRepository.TypeSystem;
using Ixdalin.Vms.Core;
using ObjectRepository.Packages.Core;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    /// <summary>
    /// This data class represents an EventStateCondition.
    /// </summary>
    [DataClass(typeof(EventAndAlarmPackage))]
    public class EventStateConditionDataObject : EventTreeNodeDataObject, Composite
    {
        #region DataMembers

        [DataMember]
        public string StateCondition
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(Binding.Aggregate)]
        public EventSettingItem InitialEventSetting
        {
            get { return (EventSettingItem)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(Binding.Aggregate)]
        public EventSettingItem DefaultEventSetting
        {
            get { return (EventSettingItem)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        
        [DataMember(Binding.Aggregate)]
        public AlarmSettingItem DefaultAlarmSettingItem
        {
            get { return (AlarmSettingItem)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Owner is an explicit Composite member that forwards to EventType. Setting it to anything
        /// other than an EventTypeDataObject or null throws InvalidCastException.
        /// </summary>
        object Composite.Owner
        {
            get { return EventType; }
            set { EventType = (EventTypeDataObject)value; }
        }

        [DataMember]
        public EventTypeDataObject EventType
        {
            get { return (EventTypeDataObject)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public EventStateOnMapDataObject EventStateOnMap
        {
            get { return (EventStateOnMapDataObject)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        public IAlarmSettingItem DefaultAlarmSetting
        {
            get
            {
                // A new transient object is built on each read from this node's Id and filled by
                // CopyAlarmPropertiesTo, so each caller gets its own instance.
                TransientAlarmSettingItem transientAlarmSetting = new TransientAlarmSettingItem(this.Id);
                this.CopyAlarmPropertiesTo(transientAlarmSetting);
                return transientAlarmSetting;
            }
        }

        /// <summary>
        /// Title is first set to DisplayName and is overwritten only when DefaultAlarmSettingItem
        /// exists. Without it, aggregation is forced to false and ColorArgb keeps whatever value
        /// the target already had.
        /// </summary>
        public void CopyAlarmPropertiesTo(IAlarmSettingItem alarmSettingItem)
        {
            alarmSettingItem.Title = this.DisplayName; // this is what the system displays per default
            if (this.DefaultAlarmSettingItem != null)
            {
                alarmSettingItem.AggregateEventsIntoExistingAlarm = DefaultAlarmSettingItem.AggregateEventsIntoExistingAlarm;
                alarmSettingItem.Title = DefaultAlarmSettingItem.Title; //this is what the client can configure
                alarmSettingItem.ColorArgb = DefaultAlarmSettingItem.ColorArgb;
            }
            else
            {
                alarmSettingItem.AggregateEventsIntoExistingAlarm = false;
            }
        }

        #endregion
    }
}
