/*
 * Describes one camera: its Guid and display name, per-stream video settings, and recording
 * settings keyed by schedule Guid. The constructor validates the name and indexes the recordings,
 * so later lookups by schedule go through that dictionary. The live stream number starts at 2
 * until SetLiveStreamNumber changes it. Equality and hashing use only dataObjectId, so two
 * instances with the same id count as equal whatever their other fields hold.
 */
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Vms;
using System;
using System.Collections.Generic;

namespace ObjectRepository.Vms.Recording
{
    internal class VcsCameraData : IVcsCameraData
    {
        private readonly ObjectRepository.Packages.Vms.IVideoStream[] streamSettings;
        private readonly string displayName;
        private int liveStream;
        private readonly Guid dataObjectId;
        private readonly bool isBypassed;
        /// <summary>
        /// Keyed by each recording's Schedule.DataObjectId. Two recordings with the same schedule
        /// Guid make the constructor throw ArgumentException from Dictionary.Add.
        /// </summary>
        protected readonly Dictionary<Guid, RecordingSettingsData> Recordings = new Dictionary<Guid, RecordingSettingsData>();
        public List<List<uint>> SupportedCodecs { get; } = new List<List<uint>>();

        public VcsCameraData(System.Guid dataObjectId, string displayName, ObjectRepository.Packages.Vms.IVideoStream[] streamSettings, IList<RecordingSettingsData> recordings, bool isBypassed, bool isProfileDisabled)
        {
            // A null or empty name throws, while a null recordings list is accepted and leaves the
            // camera with no recordings.
            if (string.IsNullOrEmpty(displayName)) {
                throw new System.ArgumentException("string is null or empty", "displayName");
            }
            this.streamSettings = streamSettings;
            this.displayName = displayName;
            this.dataObjectId = dataObjectId;
            this.isBypassed = isBypassed;
            this.IsProfileDisabled = isProfileDisabled;
            if (recordings != null) {
                foreach (RecordingSettingsData rd in recordings) {
                    Recordings.Add(rd.Schedule.DataObjectId, rd);
                }
            }
            // Live stream 2 is the default until SetLiveStreamNumber is called.
            liveStream = 2;
        }

        public IEnumerable<IRecordingSettingsData> RecordingSettings {
            get {
                foreach (RecordingSettingsData s in Recordings.Values) {
                    yield return s;
                }
            }
        }

        public string DisplayName {
            get {
                return displayName;
            }
        }

        public Guid DataObjectId {
            get {
                return dataObjectId;
            }
        }

        public int NumberOfVideoStreamSettings 
        { 
            get 
            {
                // A null settings array is reported as zero streams.
                if (streamSettings == null) {
                    return 0;
                }
                return streamSettings.Length;
            }
        }

        /// <summary>
        /// The index is 1-based: index 1 returns element 0. An index of 0, or one above the count,
        /// throws IndexOutOfRangeException.
        /// </summary>
        public ObjectRepository.Packages.Vms.IVideoStream VideoStreamSettings(int index)
        {
            return streamSettings[index - 1];
        }
        /// <summary>
        /// Returns null when no recording is stored for the schedule's Guid.
        /// </summary>
        public IRecordingSettingsData RecordingSettingsForSchedule(IRecordingScheduleData schedule)
        {
            RecordingSettingsData settings;
            if (Recordings.TryGetValue(schedule.DataObjectId, out settings))
            {
               return settings;
            }
            return null;
        }
        public int VideoInputNumber { get; set; }
        public string NetworkAddress { get; set; }
        public int MinStorageTime { get; set; }

        public void SetLiveStreamNumber(ObjectRepository.Packages.RecordingSettings.LiveStreamEnum stream)
        {
            // Reset first, so an enum value other than the three listed leaves the live stream at
            // 0. Example: Stream3 gives 3, Stream1Instant gives 1.
            liveStream = 0;
            switch(stream)
            {
            case ObjectRepository.Packages.RecordingSettings.LiveStreamEnum.Stream1Instant:
                liveStream = 1;
                break;
            case ObjectRepository.Packages.RecordingSettings.LiveStreamEnum.Stream2:
                liveStream = 2;
                break;
            case ObjectRepository.Packages.RecordingSettings.LiveStreamEnum.Stream3:
                liveStream = 3;
                break;
            }
            return;
        }

        public virtual int LiveStreamNumber {
            get {
                return liveStream;
            }
        }

        public DualRecordingEnum RecordingMode { get; set; }
        public int MaxPreAlarmDuration { get;  set; }
        /// <summary>
        /// True only when RecordingMode is Anr.
        /// </summary>
        public bool IsAnrEnabled { get { return RecordingMode == DualRecordingEnum.Anr; } }

        public bool Equals(VcsCameraData other)
        {
            if (other == null) {
                return false;
            }
            if(ReferenceEquals(this, other)) {
                return true;
            }
            return other.dataObjectId.Equals(this.dataObjectId);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) {
                return false;
            }
            if (ReferenceEquals(this, obj)) {
                return true;
            }
            // Exact type check: a derived-type instance is rejected here even with the same id,
            // although the typed Equals overload would accept it.
            if (obj.GetType() != typeof(VcsCameraData)) {
                return false;
            }
            return Equals((VcsCameraData)obj);
        }

        /// <summary>
        /// Hashes only the id, which keeps hashing consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return dataObjectId.GetHashCode();
        }

        public bool IsBypassed {
            get
            {
                return isBypassed;
            }
        }

        public bool IsProfileDisabled { get; }
    }
}
