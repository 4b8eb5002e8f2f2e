/*
 * Describes one persistent recording plan: a device family and a schedule with their normal and
 * alarm recording settings. Every property reads and writes through the base DataObject indexer,
 * passing the running accessor's own MethodInfo as the key. Enum properties are stored as int and
 * cast back, so the stored value must be a boxed int whenever it is read.
 * UpgradeRecordingSettingToSets compares plans field by field and builds new ones with the public
 * constructor.
 */
using System.ComponentModel;
using System.Reflection;
using ObjectRepository;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Packages.RecordingSettings
{
    /// <summary>
    /// The DataClass attribute ties this type to RecordingSettingsPackage. The protected
    /// parameterless constructor leaves every member unset.
    /// </summary>
    [DataClass(typeof(RecordingSettingsPackage))]
    public class VcsRecordingPlanDataObject : DataObject
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        protected VcsRecordingPlanDataObject()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceFamily"></param>
        /// <param name="schedule"></param>
        public VcsRecordingPlanDataObject(ChipSet deviceFamily, RecordingScheduleDataObject schedule)
        {
            // Only the family and the schedule are set here. The migration code assigns the
            // remaining recording fields one by one after construction.
            DeviceFamily = deviceFamily;
            Schedule = schedule;
        }

        [DataMember(StorageMode = StorageMode.ByValue, ValueDataType = ValueDataType.Integer)]
        public ChipSet DeviceFamily
        {
            // The stored object is unboxed as int before the cast to ChipSet, so a stored value of
            // another type or null throws on read.
            get { return (ChipSet)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        /// <summary>
        /// The schedule is stored by reference rather than by value. EqualRecordingSets and
        /// ToString both read its members, so plans are expected to have one.
        /// </summary>
        [DataMember(StorageMode = StorageMode.ByReference)]
        public RecordingScheduleDataObject Schedule
        {
            get { return (RecordingScheduleDataObject)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.ByValue, ValueDataType = ValueDataType.Integer)]
        public RecordingEnum Recording
        {
            get { return (RecordingEnum)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        [DataMember(StorageMode = StorageMode.ByValue, ValueDataType = ValueDataType.Integer)]
        public RecordingModeEnum RecordingMode
        {
            get { return (RecordingModeEnum)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        [DataMember(StorageMode = StorageMode.ByValue, ValueDataType = ValueDataType.Integer)]
        public RecordingStreamEnum RecordingStream
        {
            get { return (RecordingStreamEnum)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        /// <summary>
        /// This field is marked obsolete, yet the migration still reads, clears and copies it. The
        /// proxy property below is a separate member, and nothing in this class keeps the two in
        /// step.
        /// </summary>
        [DataMember(StorageMode = StorageMode.ByReference, IsObsolete=true)]
        public RecordingQualityDataObject RecordingQuality
        {
            get { return (RecordingQualityDataObject)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.ByReference)]
        public RecordingQualityProxyDataObject RecordingQualityProxy
        {
            get { return (RecordingQualityProxyDataObject)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.ByValue, ValueDataType = ValueDataType.Integer)]
        public RecordingEnum AlarmRecording
        {
            get { return (RecordingEnum)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        [DataMember(StorageMode = StorageMode.ByValue, ValueDataType = ValueDataType.Integer)]
        public RecordingStreamEnum AlarmRecordingStream
        {
            get { return (RecordingStreamEnum)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        /// <summary>
        /// Same arrangement as RecordingQuality: obsolete, used by the migration, and independent
        /// of AlarmRecordingQualityProxy.
        /// </summary>
        [DataMember(StorageMode = StorageMode.ByReference, IsObsolete = true)]
        public RecordingQualityDataObject AlarmRecordingQuality
        {
            get { return (RecordingQualityDataObject)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.ByReference)]
        public RecordingQualityProxyDataObject AlarmRecordingQualityProxy
        {
            get { return (RecordingQualityProxyDataObject)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// The pre-alarm and post-alarm times are compared by EqualPlan and copied into generated
        /// plans.
        /// </summary>
        [DataMember(StorageMode = StorageMode.ByValue)]
        public int AlarmPrealarmTime
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.ByValue)]
        public int AlarmPostalarmTime
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// This flag and the two disable flags below are neither compared nor copied by the set
        /// migration, so generated plans leave them unset.
        /// </summary>
        [DataMember(StorageMode = StorageMode.ByValue)]
        public bool ExplicitMotionRecording
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.ByValue)]
        public bool IsAudioRecordingDisabled
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.ByValue)]
        public bool IsMetadataRecordingDisabled
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        public override string ToString()
        {
            // Throws NullReferenceException when Schedule has not been set.
            return DeviceFamily.ToString() + "," + this.Schedule.ToString();
        }
    }
}
