/*
 * Keeps alarm settings in memory as plain auto-properties behind IAlarmSettingItem, with no
 * DataObject storage, and turns them into a repository AlarmSettingItem on demand. The constructor
 * fixes the Id and seeds empty row and camera lists, default pre-alarm and post-alarm durations
 * and a priority of 20. Up to five cameo slots live in internal properties, and outside code
 * reaches them only through SetAlarmCameo and GetAlarmCameo, using an index from 0 to 4.
 * CreateAlarmSettingItemDataObject transfers the settings, the collection entries and the five
 * cameo slots into a new AlarmSettingItem and leaves this object unchanged.
 */
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Resources;
using System;
using System.Collections.Generic;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    public class TransientAlarmSettingItem : IAlarmSettingItem
    {
        /// <summary>
        /// Both collections start empty rather than null, so CreateAlarmSettingItemDataObject can
        /// enumerate them immediately. The two durations come from Constants and Priority from the
        /// fixed 20. Every other setting starts at its type default: false, 0, null or an empty
        /// Guid.
        /// </summary>
        public TransientAlarmSettingItem(Guid id)
        {
            this.AmgRows = new List<AmgRow>();
            this.AlarmCameraSettings = new List<AlarmCameraItem>();
            this.PrealarmDuration = Constants.DefaultPreAlarmDurationSeconds;
            this.PostalarmDuration = Constants.DefaultPostAlarmDurationSeconds;
            this.Priority = 20;
            this.Id = id;
        }
        #region IAlarmSettingItem Members

        public int Priority
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;

        }

        public int ColorArgb
        {
            get;
            set;
        }

        public bool AllowComment
        {
            get;
            set;
        }

        public bool ForceWorkflow
        {
            get;
            set;
        }

        public bool IsRecordOnly
        {
            get;
            set;
        }

        public bool AutoClear
        {
            get;
            set;
        }

        public bool FollowState
        {
            get;
            set;
        }

        public bool AggregateEventsIntoExistingAlarm
        {
            get;
            set;
        }

        public bool DenyClearingWhileStateLasts
        {
            get;
            set;
        }

        public bool AutoProtect
        {
            get;
            set;
        }

        public bool AlarmTitleAsOsd
        {
            get;
            set;
        }
        public bool AlarmTimeAsOsd
        {
            get;
            set;
        }

        public bool AlarmDateAsOsd
        {
            get;
            set;
        }

        public bool AlarmCameraNameAsOsd
        {
            get;
            set;
        }

        public bool AlarmCameraNrAsOsd
        {
            get;
            set;
        }

        public bool OsdOnlyOnFirstMonitor
        {
            get;
            set;
        }

        public bool BlinkHotspots
        {
            get;
            set;
        }

        public int RecordingTime
        {
            get;
            set;
        }

        public ScriptletObject ScriptOnAccept
        {
            get;
            set;
        }

        /// <summary>
        /// This property has a public setter. Assigning null here makes
        /// CreateAlarmSettingItemDataObject throw a NullReferenceException when its foreach reaches
        /// the collection, and the same holds for AlarmCameraSettings.
        /// </summary>
        public ICollection<AmgRow> AmgRows
        {
            get;
            set;
        }

        public ICollection<AlarmCameraItem> AlarmCameraSettings
        {
            get;
            set;
        }

        public AlarmNotificationItem AlarmNotificationSettings
        {
            get;
            set;
        }

        public DocumentResourceDataObject WorkflowDocument
        {
            get;
            set;
        }

        public ResourceDataObject MediaResource
        {
            get;
            set;
        }

        /// <summary>
        /// The private setter means the Id passed to the constructor cannot change afterwards. It
        /// is not carried into the AlarmSettingItem built below.
        /// </summary>
        public Guid Id
        {
            get;
            private set;
        }

        /// <summary>
        /// ServerId is settable but, like Id, is not part of the AlarmSettingItem produced by
        /// CreateAlarmSettingItemDataObject.
        /// </summary>
        public Guid ServerId
        {
            get;
            set;
        }

        /// <summary>
        /// OverrideDurationSettings and the two durations are copied as they are set. This class
        /// does not apply the override to the durations itself.
        /// </summary>
        public bool OverrideDurationSettings
        {
            get;
            set;
        }

        public int PrealarmDuration
        {
            get;
            set;
        }

        public int PostalarmDuration
        {
            get;
            set;
        }

        public TargetThreatLevel TargetThreatLevel
        {
            get;
            set;
        }

        // Internal since it is not required outside to know the position on the single logic tree view.
        internal AlarmCameoDataObject CameoObject0
        {
            get;
            set;
        }

        // Internal since it is not required outside to know the position on the single logic tree view.
        internal AlarmCameoDataObject CameoObject1
        {
            get;
            set;
        }

        // Internal since it is not required outside to know the position on the single logic tree view.
        internal AlarmCameoDataObject CameoObject2
        {
            get;
            set;
        }

        // Internal since it is not required outside to know the position on the single logic tree view.
        internal AlarmCameoDataObject CameoObject3
        {
            get;
            set;
        }

        // Internal since it is not required outside to know the position on the single logic tree view.
        internal AlarmCameoDataObject CameoObject4
        {
            get;
            set;
        }

        /// <summary>
        /// Sets alarm cameo object to an index
        /// </summary>
        /// <param name="index">index position of cameo from 0 to 4</param>
        /// <param name="cameoObject">Cameo object to set</param>
        public void SetAlarmCameo(int index, AlarmCameoDataObject cameoObject)
        {
            // Indexes 0 to 4 select a slot. Any other index, negatives included, falls to default
            // and returns without storing anything, so SetAlarmCameo(5, x) changes nothing and
            // raises no error. Passing null clears the chosen slot.
            switch (index)
            {
                case 0:
                    this.CameoObject0 = cameoObject;
                    break;
                case 1:
                    this.CameoObject1 = cameoObject;
                    break;
                case 2:
                    this.CameoObject2 = cameoObject;
                    break;
                case 3:
                    this.CameoObject3 = cameoObject;
                    break;
                case 4:
                    this.CameoObject4 = cameoObject;
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Gets alarm cameo object to an index
        /// </summary>
        /// <param name="index">index position of cameo from 0 to 4</param>
        /// <returns>AlarmCameoDataObject object at given index or null</returns>
        public AlarmCameoDataObject GetAlarmCameo(int index)
        {
            // Mirrors SetAlarmCameo. An out-of-range index returns null, and so does a valid slot
            // that was never set, so a null result cannot tell the two cases apart.
            switch (index)
            {
                case 0:
                    return this.CameoObject0;
                case 1:
                    return this.CameoObject1;
                case 2:
                    return this.CameoObject2;
                case 3:
                    return this.CameoObject3;
                case 4:
                    return this.CameoObject4;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Creates a fresh AlarmSettingItem on every call and assigns the scalar settings one by
        /// one. The object-typed settings, such as the script, notification, document, resource and
        /// cameos, are assigned as they are.
        /// </summary>
        public AlarmSettingItem CreateAlarmSettingItemDataObject()
        {
            AlarmSettingItem alarmSettingItem = new AlarmSettingItem();
            alarmSettingItem.Priority = this.Priority;
            alarmSettingItem.Title = this.Title;
            alarmSettingItem.ColorArgb = this.ColorArgb;
            alarmSettingItem.AllowComment = this.AllowComment;
            alarmSettingItem.ForceWorkflow = this.ForceWorkflow;
            alarmSettingItem.IsRecordOnly = this.IsRecordOnly;
            alarmSettingItem.AutoClear = this.AutoClear;
            alarmSettingItem.FollowState = this.FollowState;
            alarmSettingItem.AggregateEventsIntoExistingAlarm = this.AggregateEventsIntoExistingAlarm;
            alarmSettingItem.DenyClearingWhileStateLasts = this.DenyClearingWhileStateLasts;
            alarmSettingItem.AutoProtect = this.AutoProtect;
            alarmSettingItem.AlarmTitleAsOsd = this.AlarmTitleAsOsd;
            alarmSettingItem.AlarmTimeAsOsd = this.AlarmTimeAsOsd;
            alarmSettingItem.AlarmDateAsOsd = this.AlarmDateAsOsd;
            alarmSettingItem.AlarmCameraNameAsOsd = this.AlarmCameraNameAsOsd;
            alarmSettingItem.AlarmCameraNrAsOsd = this.AlarmCameraNrAsOsd;
            alarmSettingItem.OsdOnlyOnFirstMonitor = this.OsdOnlyOnFirstMonitor;
            alarmSettingItem.BlinkHotspots = this.BlinkHotspots;
            alarmSettingItem.RecordingTime = this.RecordingTime;
            alarmSettingItem.ScriptOnAccept = this.ScriptOnAccept;

            // Entries are added to the collections the new item already exposes, instead of
            // assigning these collections. The target keeps its own collection objects but
            // receives the same entries. AlarmCameraItem is a class, so both items then refer to
            // the same camera item instances.
            foreach (var row in AmgRows)
            {
                alarmSettingItem.AmgRows.Add(row);
            }

            foreach (var row in AlarmCameraSettings)
            {
                alarmSettingItem.AlarmCameraSettings.Add(row);
            }

            alarmSettingItem.AlarmNotificationSettings = this.AlarmNotificationSettings;
            alarmSettingItem.WorkflowDocument = this.WorkflowDocument;
            alarmSettingItem.MediaResource = this.MediaResource;
            // Each slot is passed through the target's SetAlarmCameo with indexes 0 to 4, so an
            // empty slot here arrives there as null.
            alarmSettingItem.SetAlarmCameo(0, this.CameoObject0);
            alarmSettingItem.SetAlarmCameo(1, this.CameoObject1);
            alarmSettingItem.SetAlarmCameo(2, this.CameoObject2);
            alarmSettingItem.SetAlarmCameo(3, this.CameoObject3);
            alarmSettingItem.SetAlarmCameo(4, this.CameoObject4);
            // The duration values and the threat level are assigned after the cameos. Id and
            // ServerId are not assigned anywhere in this method.
            alarmSettingItem.OverrideDurationSettings = this.OverrideDurationSettings;
            alarmSettingItem.PrealarmDuration = this.PrealarmDuration;
            alarmSettingItem.PostalarmDuration = this.PostalarmDuration;
            alarmSettingItem.TargetThreatLevel = this.TargetThreatLevel;
            return alarmSettingItem;
        }
        #endregion
    }
}
