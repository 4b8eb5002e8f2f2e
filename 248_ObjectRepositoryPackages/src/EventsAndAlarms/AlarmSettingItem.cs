/*
 * Holds one alarm's configuration as stored members: priority, title, behaviour flags, on-screen
 * display switches, recording time, linked scripts, documents and resources, pre- and post-alarm
 * durations and a threat level. As in the other data classes, every accessor goes through the
 * DataObject indexer keyed by its own reflection handle. Collection members are handed out as
 * fresh ValueCollection wrappers over the stored value with this object as owner. Five cameo slots
 * are separate stored members with private setters, reached by index only through SetAlarmCameo
 * and GetAlarmCameo. The class also implements IAlarmSettingItem, exposing its object id as a Guid
 * and its ServerId through the interface.
 */
using System;
using System.Collections.Generic;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Resources;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    [DataClass(typeof(EventAndAlarmPackage))]
    public class AlarmSettingItem : DataObject, IAlarmSettingItem
    {
        /// <summary>
        /// Equals the number of CameoObject slots and the number of cases that SetAlarmCameo and
        /// GetAlarmCameo handle (indexes 0 to 4), so all three must change together.
        /// </summary>
        public const int MaxAlarmCameoCount = 5;

        /// <summary>
        /// Literal defaults of 10 seconds for both durations. They equal the initial values of
        /// Constants.DefaultPre/PostAlarmDurationSeconds but are not read from them, so changing
        /// one side leaves the other unchanged.
        /// </summary>
        public AlarmSettingItem()
        {
            PostalarmDuration = 10;
            PrealarmDuration = 10;            
        }

        [DataMember]
        public int Priority
        {
            get { return (int)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string Title
        {
            get { return (string)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int ColorArgb
        {
            get { return (int)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool AllowComment
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool ForceWorkflow
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
        [DataMember]
        public bool IsRecordOnly
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
        [DataMember]
        public bool AutoClear
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool FollowState
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
        [DataMember]
        public bool AggregateEventsIntoExistingAlarm
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
        [DataMember]
        public bool DenyClearingWhileStateLasts
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
        [DataMember]
        public bool AutoProtect
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool AlarmTitleAsOsd
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
        [DataMember]
        public bool AlarmTimeAsOsd
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool AlarmDateAsOsd
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }


        [DataMember]
        public bool AlarmCameraNameAsOsd
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool AlarmCameraNrAsOsd
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
        [DataMember]
        public bool OsdOnlyOnFirstMonitor
        {
            get { return (bool) this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
        [DataMember]
        public bool BlinkHotspots
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
    
        [DataMember]
        public int RecordingTime
        {
            get { return (int)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
        
        /// <summary>
        /// The typeof argument names the member's element type for the type system, and the double
        /// cast narrows the stored object exactly as the other reference members do.
        /// </summary>
        [DataMember(typeof(ScriptletObject))]
        public ScriptletObject ScriptOnAccept
        {
            get { return (ScriptletObject)(DataObject)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        // ReSharper disable once UnusedMember.Local
        [DataMember(typeof(AmgRow))]
        internal ValueCollection<AmgRow> AmgRowsValueCollection
        {
            get
            {
                // A new wrapper is built on every get over the stored value, with this object as
                // owner, so callers should not expect the same instance back from two reads.
                return new ValueCollection<AmgRow>(
                    this[System.Reflection.MethodBase.GetCurrentMethod()],
                    this);
            }
        }

        /// <summary>
        /// Exposes the internal ValueCollection only as ICollection, which gives callers no access
        /// to the wrapper type itself.
        /// </summary>
        public System.Collections.Generic.ICollection<AmgRow> AmgRows
        {
            get
            {
                return AmgRowsValueCollection;
            }
        }

        /// <summary>
        /// Unlike AmgRows, this collection is bound as Composite, which marks the camera items for
        /// the type system as part of this alarm setting.
        /// </summary>
        [DataMember(typeof(AlarmCameraItem), Binding.Composite)]
        internal ValueCollection<AlarmCameraItem> AlarmCameraSettingsValueCollection
        {
            get
            {
                return new ValueCollection<AlarmCameraItem>(
                    this[System.Reflection.MethodBase.GetCurrentMethod()],
                    this);
            }
        }

        public ICollection<AlarmCameraItem> AlarmCameraSettings
        {
            get
            {
                return AlarmCameraSettingsValueCollection;
            }
        }

        /// <summary>
        /// Also bound as Composite, so the AlarmNotificationItem counts as part of this setting
        /// rather than as a reference to a shared object.
        /// </summary>
        [DataMember(typeof(AlarmNotificationItem), Binding.Composite)]
        public AlarmNotificationItem AlarmNotificationSettings
        {
            get { return (AlarmNotificationItem)(DataObject)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public DocumentResourceDataObject WorkflowDocument
        {
            get { return (DocumentResourceDataObject)(DataObject)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
        [DataMember]
        public ResourceDataObject MediaResource
        {
            get { return (ResourceDataObject)(DataObject)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
        [DataMember]
        internal AlarmCameoDataObject CameoObject0
        {
            // The setter is private, so outside this class SetAlarmCameo is the only way to fill
            // the slot.
            get { return (AlarmCameoDataObject)(DataObject)this[System.Reflection.MethodBase.GetCurrentMethod()]; } private set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        internal AlarmCameoDataObject CameoObject1
        {
            get { return (AlarmCameoDataObject)(DataObject)this[System.Reflection.MethodBase.GetCurrentMethod()]; } private set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        internal AlarmCameoDataObject CameoObject2
        {
            get { return(AlarmCameoDataObject)(DataObject)this[System.Reflection.MethodBase.GetCurrentMethod()]; } private set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        internal AlarmCameoDataObject CameoObject3
        {
            get { return (AlarmCameoDataObject)(DataObject)this[System.Reflection.MethodBase.GetCurrentMethod()]; } private set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        internal AlarmCameoDataObject CameoObject4
        {
            get { return (AlarmCameoDataObject)(DataObject)this[System.Reflection.MethodBase.GetCurrentMethod()]; } private set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }


        /// <summary>
        /// Maps an index onto one of the five slots. Any index outside 0 to 4 matches no case and
        /// is silently ignored, and a null cameoObject is written into the slot like any other
        /// value.
        /// </summary>
        public void SetAlarmCameo(int index, AlarmCameoDataObject cameoObject)
        {
            switch (index)
            {
                case 0:
                    CameoObject0 = cameoObject;
                    break;
                case 1:
                    CameoObject1 = cameoObject;
                    break;
                case 2:
                    CameoObject2 = cameoObject;
                    break;
                case 3:
                    CameoObject3 = cameoObject;
                    break;
                case 4:
                    CameoObject4 = cameoObject;
                    break;
            }
        }

        /// <summary>
        /// Mirrors SetAlarmCameo. Index 2 returns CameoObject2, while an out-of-range index such as
        /// 5 or -1 returns null, the same result as an empty slot.
        /// </summary>
        public AlarmCameoDataObject GetAlarmCameo(int index)
        {
            switch (index)
            {
                case 0:
                    return CameoObject0;
                case 1:
                    return CameoObject1;
                case 2:
                    return CameoObject2;
                case 3:
                    return CameoObject3;
                case 4:
                    return CameoObject4;
                default:
                    return null;
            }
        }

        [DataMember]
        public bool OverrideDurationSettings
        {
            get { return (bool)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
        [DataMember]
        public int PrealarmDuration
        {
            get { return (int)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }
        
        [DataMember]
        public int PostalarmDuration
        {
            get { return (int)this[System.Reflection.MethodBase.GetCurrentMethod()]; }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public TargetThreatLevel TargetThreatLevel
        {
            // Stored as an int and cast back to the enum without a check, so an int with no
            // matching enum member comes back as an undeclared enum value instead of throwing.
            get { return (TargetThreatLevel)((int)this[System.Reflection.MethodBase.GetCurrentMethod()]); }
            set { this[System.Reflection.MethodBase.GetCurrentMethod()] = (int)value; }
        }

        public Guid Id
        {
            // The object id comes from the base GetObjectId and is unboxed as a Guid, so this
            // throws if the id held is not a Guid.
            get { return (Guid)GetObjectId(this); }
        }

        /// <summary>
        /// The explicit interface implementation forwards to the class's own ServerId member, so it
        /// is visible only through an IAlarmSettingItem reference.
        /// </summary>
        Guid IAlarmSettingItem.ServerId
        {
            get { return ServerId; }
        }
    }
}
