namespace ObjectRepository.Packages.EventsAndAlarms
{
    using ObjectRepository.Types;
    using ObjectRepository.Details;
    using ObjectRepository.Details.Serializing;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using ObjectRepository.Packages.Schedules;
    using ObjectRepository.Packages.Network;
    using ObjectRepository.Packages.Core;
    using ObjectRepository.Packages.EventsAndAlarms;
    using ObjectRepository.Packages.Resources;
    using ObjectRepository.Packages.Nvr;
    using ObjectRepository.Packages.Vms;

    /// <summary>
    /// This interface represents an alarm setting item.
    /// </summary>
    public interface IAlarmSettingItem
    {
        /// <summary>
        /// Contract for one alarm: priority, display, workflow, OSD, recording and duration
        /// settings.
        /// </summary>
        int Priority { get; set; }
        string Title { get; set; }
        int ColorArgb { get; set; }
        bool AllowComment { get; set; }
        bool ForceWorkflow { get; set; }
        bool IsRecordOnly { get; set; }

        /// <summary>
        /// Alarm with state conditions should be cleared automatically, when the condition is not true anymore.
        /// </summary>
        bool AutoClear { get; set; }

        /// <summary>
        /// Flag indicating if the client should track the state of the devices and when the state changes it will activate new alarms.
        /// </summary>
        bool FollowState { get; set; }
        
        /// <summary>
        /// Flag indicating if the alarm will be floated to the top when new events trigger this alarm or just increment the corresponding counter.
        /// </summary>
        bool AggregateEventsIntoExistingAlarm { get; set; }

        /// <summary>
        /// Flag indicating if the alarm can not be cleared when a state condition is still valid. This works only if the auto
        /// protect flag is set. Otherwise, this will fail when the last state condition is still true.
        /// </summary>
        bool DenyClearingWhileStateLasts { get; set; }

        /// <summary>
        /// If enabled, the client will automatically put the alarm into the protected mode after activation to prevent losing the alarm due to overflow of the alarm queue.
        /// </summary>
        bool AutoProtect { get; set; }

        /// <summary>
        /// Determines if OSD for alarm cameos should display alarm title.
        /// </summary>
        bool AlarmTitleAsOsd { get; set; }

        /// <summary>
        /// Determines if OSD for alarm cameos should display time.
        /// </summary>
        bool AlarmTimeAsOsd { get; set; }

        /// <summary>
        /// Determines if OSD for alarm cameos should display date.
        /// </summary>
        bool AlarmDateAsOsd { get; set; }

        /// <summary>
        /// Determines if OSD for alarm cameos should display camera name.
        /// </summary>
        bool AlarmCameraNameAsOsd { get; set; }

        /// <summary>
        /// Determines if OSD for alarm cameos should display camera number.
        /// </summary>
        bool AlarmCameraNrAsOsd { get; set; }

        /// <summary>
        /// Determines if OSD has to be displayed only on first monitor.
        /// </summary>
        bool OsdOnlyOnFirstMonitor { get; set; }

        /// <summary>
        /// Blink if there are alarm hotspots on alarm cameos.
        /// </summary>
        bool BlinkHotspots { get; set; }

        /// <summary>
        /// Duration of alarm recording.
        /// </summary>
        int RecordingTime { get; set; }
      
        /// <summary>
        /// Scriptlet associated with accepting the alarm.
        /// </summary>
        ScriptletObject ScriptOnAccept { get; set; }

        /// <summary>
        /// AmgRows and AlarmCameraSettings expose only getters, so callers change their contents
        /// but never replace the collections.
        /// </summary>
        ICollection<AmgRow> AmgRows { get; }
        ICollection<AlarmCameraItem> AlarmCameraSettings { get; }
        AlarmNotificationItem AlarmNotificationSettings { get; set; }
        DocumentResourceDataObject WorkflowDocument { get; set; }
        ResourceDataObject MediaResource { get; set; }
        
        /// <summary>
        /// The cameo accessors are indexed by position; the valid range of index is set by the
        /// implementer.
        /// </summary>
        AlarmCameoDataObject GetAlarmCameo(int index);
        void SetAlarmCameo(int index, AlarmCameoDataObject cameoObject);

        /// <summary>
        /// Gets the ID.
        /// If it is a remote item and the remote server is not connected, the value of the property is not defined.
        /// </summary>
        System.Guid Id { get; }

        /// <summary>
        /// Gets the Guide of the server this item belongs to.
        /// </summary>
        System.Guid ServerId { get; }
        
        /// <summary>
        /// Flag indicating if other duration settings are used.
        /// </summary>
        bool OverrideDurationSettings { get; set; }
        
        /// <summary>
        /// Alternative duration of alarm prealarm period.
        /// </summary>
        int PrealarmDuration { get; set; }
        
        /// <summary>
        /// Alternative duration of alarm postalarm period.
        /// </summary>
        int PostalarmDuration { get; set; }
        
        /// <summary>
        /// Caused threat level.
        /// </summary>
        TargetThreatLevel TargetThreatLevel { get; set; }
    }
}
