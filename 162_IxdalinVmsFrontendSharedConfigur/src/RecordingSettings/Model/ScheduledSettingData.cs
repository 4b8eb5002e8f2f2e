/*
 * Turns a repository recording set and its plans into editable in-memory items, one
 * ScheduledSettingItem per plan. A lookup first filters items by the encoder type's chip set and
 * then by the schedule's order number. The caller supplies the quality factory, so it decides
 * which QualityData instance each proxy becomes. Edits stay in the items' settable properties and
 * reach a plan only when WriteTo is called. Clone copies every item, so a copy can be edited and
 * thrown away without touching the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Schedules;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model
{
    /// <summary>A recording schedule (its order and display name) as the scheduled settings dialog shows it.</summary>
    public class ScheduleData
    {
        /// <summary>
        /// Copies the schedule's values once, including the result of HasTimeIntervals, so later
        /// changes to the schedule object don't show up here.
        /// </summary>
        public ScheduleData(RecordingScheduleDataObject schedule)
        {
            DataObjectId = schedule.Id;
            DisplayName = schedule.DisplayName;
            OrderBy = schedule.OrderBy;
            DisplayColor = schedule.DisplayColor;
            HasTimeIntervals = schedule.HasTimeIntervals();
        }

        public bool HasTimeIntervals { get; private set; }

        public Guid DataObjectId { get; private set; }

        public string DisplayName { get; private set; }

        public int OrderBy { get; private set; }

        public System.Drawing.Color DisplayColor { get; private set; }

        public override string ToString() => DisplayName;
    }

    /// <summary>
    /// Lets callers fetch one plan item without depending on the concrete set class.
    /// </summary>
    public interface IScheduledSettingData
    {
        ScheduledSettingItem GetScheduledSettingsItem(EncoderType encoderType, int scheduleNum);
    }

    /// <summary>
    /// A scheduled recording setting (the repository's recording set): for each encoder family and recording schedule
    /// a plan item. Changes stay in the items until the model is saved.
    /// </summary>
    public class ScheduledSettingData : IScheduledSettingData, IHasDisplayName
    {
        public ScheduledSettingData(Guid dataObjectId, string displayName, bool isDefault, IEnumerable<ScheduledSettingItem> items)
        {
            DataObjectId = dataObjectId;
            DisplayName = displayName;
            IsDefault = isDefault;
            // ToList runs the incoming projection exactly once, so the set constructor calls the
            // quality factory once per proxy, and this object owns the resulting list.
            Items = items.ToList();
        }

        /// <summary>
        /// The factory is called for both proxies of every plan, whatever their value.
        /// </summary>
        public ScheduledSettingData(VcsRecordingSetDataObject set, Func<RecordingQualityProxyDataObject, QualityData> quality)
            : this(set.Id, set.DisplayName, set.IsDefault, set.Settings.Select(plan => new ScheduledSettingItem(plan, quality)))
        {
        }

        public Guid DataObjectId { get; private set; }

        /// <summary>
        /// The only settable property; renaming leaves Equals and GetHashCode unchanged, because
        /// they use the id.
        /// </summary>
        public string DisplayName { get; set; }

        public bool IsDefault { get; private set; }

        public List<ScheduledSettingItem> Items { get; private set; }

        public IEnumerable<ScheduledSettingItem> GetAllScheduledSettingsItems(EncoderType encoderType)
        {
            // A lazy query, so it reflects Items as they are when it is enumerated.
            return Items.Where(item => item.DeviceFamily == encoderType.ChipSet);
        }

        public ScheduledSettingItem GetScheduledSettingsItem(EncoderType encoderType, int scheduleNum)
        {
            // ScheduleNum holds the schedule's OrderBy, not an index. The method returns null when
            // nothing matches, and the first item in list order when several do.
            return GetAllScheduledSettingsItems(encoderType).FirstOrDefault(item => item.ScheduleNum == scheduleNum);
        }

        public ScheduledSettingData Clone()
        {
            // Each item is copied, but the copies still share their QualityData instances with the
            // original items.
            return new ScheduledSettingData(DataObjectId, DisplayName, IsDefault, Items.Select(item => item.Clone()));
        }

        /// <summary>
        /// Equality uses only the id, so a clone with edited items still equals its original.
        /// </summary>
        public override bool Equals(object obj) => obj is ScheduledSettingData other && other.DataObjectId == DataObjectId;

        public override int GetHashCode() => DataObjectId.GetHashCode();

        public override string ToString() => DisplayName;
    }

    /// <summary>The recording plan of one encoder family in one recording schedule (the repository's recording plan).</summary>
    public class ScheduledSettingItem
    {
        private ScheduledSettingItem()
        {
        }

        public ScheduledSettingItem(VcsRecordingPlanDataObject plan, Func<RecordingQualityProxyDataObject, QualityData> quality)
        {
            PlanId = plan.DataObjectId;
            DeviceFamily = plan.DeviceFamily;
            ScheduleId = plan.Schedule.Id;
            ScheduleNum = plan.Schedule.OrderBy;
            // On and Always both become true, and WriteTo writes On back, so a plan set to Always
            // comes back as On once it is saved.
            Recording = plan.Recording == RecordingEnum.On || plan.Recording == RecordingEnum.Always;
            RecordingMode = plan.RecordingMode;
            RecordingStream = plan.RecordingStream;
            RecordingQuality = quality(plan.RecordingQualityProxy);
            AlarmRecording = plan.AlarmRecording == RecordingEnum.On || plan.AlarmRecording == RecordingEnum.Always;
            AlarmStream = plan.AlarmRecordingStream;
            AlarmQuality = quality(plan.AlarmRecordingQualityProxy);
            PreAlarmDuration = plan.AlarmPrealarmTime;
            PostAlarmDuration = plan.AlarmPostalarmTime;
            ExplicitMotionRecording = plan.ExplicitMotionRecording;
            IsAudioRecordingDisabled = plan.IsAudioRecordingDisabled;
            IsMetadataRecordingDisabled = plan.IsMetadataRecordingDisabled;
            // Fixed when the item is built from its plan; WriteTo never writes it.
            VsgSet = plan.DeviceFamily == ObjectRepository.Packages.Vms.ChipSet.Vsg;
        }

        public Guid PlanId { get; private set; }

        public ObjectRepository.Packages.Vms.ChipSet DeviceFamily { get; private set; }

        public Guid ScheduleId { get; private set; }

        public int ScheduleNum { get; private set; }

        public bool VsgSet { get; private set; }

        public bool Recording { get; set; }

        public RecordingModeEnum RecordingMode { get; set; }

        public RecordingStreamEnum RecordingStream { get; set; }

        public QualityData RecordingQuality { get; set; }

        public bool AlarmRecording { get; set; }

        public RecordingStreamEnum AlarmStream { get; set; }

        public QualityData AlarmQuality { get; set; }

        public int PreAlarmDuration { get; set; }

        public int PostAlarmDuration { get; set; }

        public bool ExplicitMotionRecording { get; set; }

        public bool IsAudioRecordingDisabled { get; set; }

        public bool IsMetadataRecordingDisabled { get; set; }

        public ScheduledSettingItem Clone()
        {
            // A shallow copy: the value fields are copied, and the references to the two
            // QualityData entries are shared.
            return (ScheduledSettingItem)MemberwiseClone();
        }

        /// <summary>Writes the item into its plan.</summary>
        public void WriteTo(VcsRecordingPlanDataObject plan)
        {
            // Writes only the editable fields; PlanId, DeviceFamily and the schedule are left as
            // the plan already has them.
            plan.Recording = Recording ? RecordingEnum.On : RecordingEnum.Off;
            plan.RecordingMode = RecordingMode;
            plan.RecordingStream = RecordingStream;
            // A null entry and a placeholder entry both write a null proxy.
            plan.RecordingQualityProxy = RecordingQuality?.Proxy;
            plan.AlarmRecording = AlarmRecording ? RecordingEnum.On : RecordingEnum.Off;
            plan.AlarmRecordingStream = AlarmStream;
            plan.AlarmRecordingQualityProxy = AlarmQuality?.Proxy;
            plan.AlarmPrealarmTime = PreAlarmDuration;
            plan.AlarmPostalarmTime = PostAlarmDuration;
            plan.ExplicitMotionRecording = ExplicitMotionRecording;
            plan.IsAudioRecordingDisabled = IsAudioRecordingDisabled;
            plan.IsMetadataRecordingDisabled = IsMetadataRecordingDisabled;
        }
    }
}
