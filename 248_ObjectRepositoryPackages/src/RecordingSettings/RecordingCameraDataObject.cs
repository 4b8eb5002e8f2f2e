/*
 * Abstract base for cameras that record through an encoder: it keeps storage-time limits,
 * protection and backup settings, per-schedule recording settings and per-stream quality links.
 * Each of these is read and written through the object's indexer, keyed by the MethodBase of the
 * accessor that runs. Encoder is simply Parent cast to an encoder. EnabledDualRecording and
 * IsBufferedRecordingPossible walk from that encoder up its parents to choose a recording mode.
 * MinStorageTime, MaxStorageTime and KeepProtection are virtual wrappers over stored members, so
 * subclasses can override them without changing the stored keys.
 */
using System;
using System.Linq;
using System.Reflection;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.MonitorLayout;
using Ixdalin.Cctv.DeviceApi.Config;
using IRecordingCamera = Ixdalin.Cctv.DeviceApi.IRecordingCamera;
using CoreDataObject = ObjectRepository.Packages.Core.CoreDataObject;
using DualRecordingEnum = Ixdalin.Cctv.DeviceApi.DualRecordingEnum;

namespace ObjectRepository.Packages.RecordingSettings
{
    [DataClass(typeof(RecordingSettingsPackage))]
    public abstract class RecordingCameraDataObject : CameraDataObject, IRecordingCamera, IStorageSettings
    {
        /// <summary>
        /// Leaves Parent unset and the storage-time limits at whatever the indexer holds, unlike
        /// the encoder constructor below.
        /// </summary>
        protected RecordingCameraDataObject()
        {
        }

        /// <summary>
        /// Primary and secondary storage limits both start at 1 and 30, so a new camera has
        /// matching ranges for both streams.
        /// </summary>
        protected RecordingCameraDataObject(EncoderDeviceDataObject encoder)
        {
            // Parent has to be set before anything reads Encoder, because Encoder only casts
            // Parent.
            Parent = encoder;
            _MinStorageTime = 1;
            _MaxStorageTime = 30;
            MinStorageTimeSecondary = 1;
            MaxStorageTimeSecondary = 30;
        }

        /// <summary>
        /// A null Parent gives null here. A Parent that is not an EncoderDeviceDataObject makes the
        /// cast throw InvalidCastException.
        /// </summary>
        public EncoderDeviceDataObject Encoder => (EncoderDeviceDataObject)Parent;

        #region RecordingSettings
        /// <summary>
        /// Returns the first item whose Schedule.Id equals the given schedule's Id, or null when
        /// nothing matches. A null schedule or an item with a null Schedule throws
        /// NullReferenceException once the lambda runs.
        /// </summary>
        public RecordingSettingsDataItem RecordingSettingsForSchedule(RecordingScheduleDataObject scheduleDataObject)
        {
            return RecordingSettings.FirstOrDefault(recordingSettingsDataItem => recordingSettingsDataItem.Schedule.Id == scheduleDataObject.Id);
        }

        [DataMember(StorageMode = StorageMode.Detail)]
        public VcsRecordingSetDataObject ScheduledRecordingSet
        {
            // The indexer result is first cast to DataObject, then narrowed to the concrete type;
            // a stored value of another type throws InvalidCastException.
            get { return (VcsRecordingSetDataObject)(DataObject)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.Detail)]
        public VcsRecordingSetDataObject SecondaryScheduledRecordingSet
        {
            get { return (VcsRecordingSetDataObject)(DataObject)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool IsBufferedRecording
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// True only when the encoder is not itself a secondary-recording parent and reports
        /// DualBufferedRecording capability. A null Encoder throws instead of returning false.
        /// </summary>
        public bool IsBufferedRecordingPossible
        {
            get
            {
                var encoderDataObject = Encoder ?? throw new InvalidOperationException("encoder is null");

                return !encoderDataObject.HasSecondaryRecordingParent && encoderDataObject.DualRecordingCapability == DualRecordingCapabilityEnum.DualBufferedRecording;
            }
        }

        /// <summary>
        /// The order of checks decides the result. A secondary-recording encoder reports
        /// SecondaryRecording even when IsBufferedRecording is true. Buffered beats single
        /// recording. Otherwise the encoder's parent must be a VRM, local storage, or a streaming
        /// gateway under a VRM to give SingleRecording. Example: an encoder under local storage
        /// with IsBufferedRecording false gives SingleRecording, and under any other parent it
        /// gives NoRecording.
        /// </summary>
        public override DualRecordingEnum EnabledDualRecording
        {
            get
            {
                var encoderDataObject = Encoder ?? throw new InvalidOperationException("encoder is null");
                if (encoderDataObject.HasSecondaryRecordingParent)
                    return DualRecordingEnum.SecondaryRecording;
                if (IsBufferedRecording)
                    return DualRecordingEnum.BufferedRecording;
                if (encoderDataObject.Parent as VrmDataObject != null)
                    return DualRecordingEnum.SingleRecording;
                if (encoderDataObject.Parent as LocalStorageDataObject != null)
                    return DualRecordingEnum.SingleRecording;
                if (IsParentRecordingStreamingGateway(encoderDataObject))
                    return DualRecordingEnum.SingleRecording;
                return DualRecordingEnum.NoRecording;
            }
        }

        /// <summary>
        /// Looks two levels up: the encoder's parent must be a StreamingGatewayDataObject, and that
        /// gateway's own parent must be a VrmDataObject. A gateway with any other parent gives
        /// false.
        /// </summary>
        private bool IsParentRecordingStreamingGateway(EncoderDeviceDataObject encoder)
        {
            var storageDataObject = encoder.Parent as StreamingGatewayDataObject;
            return storageDataObject != null && (storageDataObject.Parent as VrmDataObject) != null;
        }

        /// <summary>
        /// Stored under the TypeKey "MinStorageTime", the name of the public wrapper below, which
        /// forwards here and carries DataMemberReference.
        /// </summary>
        [DataMember(TypeKey = "MinStorageTime", StorageMode = StorageMode.Table)]
        protected int _MinStorageTime
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Virtual so derived cameras can change how the limit is read or written; the base version
        /// only forwards to the stored member.
        /// </summary>
        [DataMemberReference]
        public virtual int MinStorageTime
        {
            get { return _MinStorageTime; }
            set { _MinStorageTime = value; }
        }

        /// <summary>
        /// Paired with MaxStorageTime in the same way that _MinStorageTime is paired with
        /// MinStorageTime.
        /// </summary>
        [DataMember(TypeKey = "MaxStorageTime", StorageMode = StorageMode.Table)]
        protected int _MaxStorageTime
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMemberReference]
        public virtual int MaxStorageTime
        {
            get { return _MaxStorageTime; }
            set { _MaxStorageTime = value; }
        }

        /// <summary>
        /// The secondary limits have no virtual wrapper, so every caller reads and writes the
        /// stored value directly.
        /// </summary>
        [DataMember(StorageMode = StorageMode.Table)]
        public int MinStorageTimeSecondary
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.Table)]
        public int MaxStorageTimeSecondary
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.Table)]
        internal bool KeepProtectionData
        {
            get { return (bool)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// The TypeKey points at KeepProtectionData, so this public virtual property and the
        /// internal stored one share a single key.
        /// </summary>
        [DataMemberReference(TypeKey = "KeepProtectionData")]
        public virtual bool KeepProtection
        {
            get
            {
                return KeepProtectionData;
            }
            set
            {
                KeepProtectionData = value;
            }
        }

        [DataMember(StorageMode = StorageMode.Table)]
        public virtual int BackupTime
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public virtual string BackupStoragePath
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(Binding.Aggregate, StorageMode = StorageMode.Detail)]
        public virtual ScheduleDataObject BackupSchedule
        {
            get { return (ScheduleDataObject)(DataObject)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(typeof(RecordingSettingsDataItem), Binding.Aggregate)]
        public virtual ValueCollection<RecordingSettingsDataItem> RecordingSettings
        {
            // A new ValueCollection is built on every get, from the indexer value with this camera
            // passed as owner.
            get { return new ValueCollection<RecordingSettingsDataItem>(this[MethodBase.GetCurrentMethod()], this); }
        }

        /// <summary>
        /// Marked obsolete but still assigned by SetArchiveId.
        /// </summary>
        [DataMember(IsObsolete = true)]
        internal int ArchiveId
        {
            get { return (int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Gives this camera the archive id after the highest one of the broker's recording cameras.
        /// </summary>
        protected void SetArchiveId(ObjectBroker broker)
        {
            // Example: if the other recording cameras hold ArchiveId 3 and 7, this one gets 8;
            // with no other cameras it gets 1.
            int lastArchiveId = 0;
            foreach (RecordingCameraDataObject camera in broker[typeof(RecordingCameraDataObject)])
            {
                // Skipping this camera means a repeat call does not count its own id, so the
                // result changes only if other cameras change.
                if (camera != this && camera.ArchiveId > lastArchiveId)
                {
                    lastArchiveId = camera.ArchiveId;
                }
            }
            ArchiveId = lastArchiveId + 1;
        }


        #endregion RecordingSettings

        #region BackupLocation

        [DataMember(StorageMode = StorageMode.Table, ValueDataType = ValueDataType.Null)]
        public virtual BackupLocation BackupLocation
        {
            // Persisted as an int and cast back to the BackupLocation enum on read.
            get { return (BackupLocation)(int)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = (int)value; }
        }

        #endregion

        #region Quality

        [DataMember(StorageMode = StorageMode.Detail)]
        public RecordingQualityDataObject Stream1Quality
        {
            get { return (RecordingQualityDataObject)(DataObject)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.Detail)]
        public RecordingQualityDataObject Stream2Quality
        {
            get { return (RecordingQualityDataObject)(DataObject)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.Detail)]
        public RecordingQualityDataObject Stream3Quality
        {
            get { return (RecordingQualityDataObject)(DataObject)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Each base stream platform is None; derived cameras override these three to report a real
        /// platform.
        /// </summary>
        public virtual EncoderPlatformEnum ActivePlatformStream1
        {
            get { return EncoderPlatformEnum.None; }
        }
        public virtual EncoderPlatformEnum ActivePlatformStream2
        {
            get { return EncoderPlatformEnum.None; }
        }
        public virtual EncoderPlatformEnum ActivePlatformStream3
        {
            get { return EncoderPlatformEnum.None; }
        }

        /// <summary>
        /// Example: Stream2 returns ActivePlatformStream2 and so picks up any override. A value
        /// outside the three streams returns None rather than throwing.
        /// </summary>
        public EncoderPlatformEnum ActivePlatform(EncoderStreamEnum stream)
        {
            switch (stream)
            {
                case EncoderStreamEnum.Stream1:
                    return ActivePlatformStream1;
                case EncoderStreamEnum.Stream2:
                    return ActivePlatformStream2;
                case EncoderStreamEnum.Stream3:
                    return ActivePlatformStream3;
                default:
                    return EncoderPlatformEnum.None;
            }
        }

        #endregion Quality

        /// <summary>
        /// Unlike EnabledDualRecording, a missing encoder yields false here instead of an
        /// exception.
        /// </summary>
        public override bool SupportsUDPEncryption
        {
            get
            {
                if (Encoder == null)
                    return false;

                return Encoder.SupportsUDPEncryption;
            }
        }
    }
}
