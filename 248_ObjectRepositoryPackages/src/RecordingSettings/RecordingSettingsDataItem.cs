/*
 * Persists the recording settings that link one camera to one recording schedule. These cover
 * which streams are recorded and viewed live, per-mode audio flags, pre- and post-alarm times, and
 * the quality objects used per mode and per stream. Every stored property reads and writes through
 * the DataObject indexer, keyed by the accessor's own MethodBase; DataMember attributes choose the
 * storage mode, and enums are kept as ints. The public constructor fills in defaults and registers
 * the new item in both the schedule's and the camera's RecordingSettings collections.
 * IVrmRecordingSettings is implemented explicitly by mapping its members onto the stored
 * properties.
 */
using System.Collections.Generic;
using System.Reflection;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.RecordingSettings
{
    /// <summary>
    /// Tied to RecordingSettingsPackage by DataClass. Scalars and enums use Stripe storage; the
    /// schedule, camera and quality references use BitIndex.
    /// </summary>
    [DataClass(typeof (RecordingSettingsPackage))]
    public class RecordingSettingsDataItem : DataObject, IVrmRecordingSettings
    {
        #region Constructors (2) 

        /// <summary>
        /// Leaves every stored member unset; no defaults are applied and nothing is registered on
        /// this path.
        /// </summary>
        private RecordingSettingsDataItem()
        {
        }

        /// <summary>
        /// Sets the defaults: normal continuous recording on Stream1, live view on Stream2, alarm
        /// recording on Stream1, and 1 for both the motion and alarm prealarm times. Post-alarm
        /// times, audio flags and qualities are left unset. Neither argument may be null, since
        /// each is dereferenced through its property right after being stored.
        /// </summary>
        public RecordingSettingsDataItem(RecordingCameraDataObject camera,
            RecordingScheduleDataObject schedule)
        {
             NormalRecording = true;
            Recording = RecordingEnum.On;
            RecordingStream = RecordingStreamEnum.Stream1;
            LiveStream = LiveStreamEnum.Stream2;
            NormalRecordingMode = RecordingModeEnum.Continuous;
            AlarmRecordingStream = RecordingStreamEnum.Stream1;
            MotionPrealarmTime = 1;
            AlarmPrealarmTime = 1;
            Schedule = schedule;
            // The collection is reached by reading Schedule back after storing it, so this
            // registers the item on the schedule's side of the link.
            Schedule.RecordingSettings.Add(this);
            Camera = camera;
            // The same registration on the camera's side, done after Camera is stored.
            Camera.RecordingSettings.Add(this);
        }

        #endregion Constructors 

        #region Properties (31) 

        /// <summary>
        /// Forwards both reads and writes to the public Schedule property.
        /// </summary>
        RecordingScheduleDataObject IVrmRecordingSettings.Schedule
        {
            get { return Schedule; }
            set { Schedule = value; }
        }

        /// <summary>
        /// Each accessor passes MethodBase.GetCurrentMethod(), which is its own get or set method,
        /// as the indexer key, so no name string has to match the property.
        /// </summary>
        [DataMember(Binding.Aggregate, StorageMode = StorageMode.BitIndex)]
        public RecordingScheduleDataObject Schedule
        {
            get
            {
                return (RecordingScheduleDataObject) this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// CanSetQuality reads Encoder through this reference.
        /// </summary>
        [DataMember(Binding.Aggregate, StorageMode = StorageMode.BitIndex)]
        public RecordingCameraDataObject Camera
        {
            get
            {
                return (RecordingCameraDataObject)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// The getter unboxes whatever the indexer returns to bool; the constructor never stores
        /// this flag.
        /// </summary>
        [DataMember(StorageMode = StorageMode.Stripe)]
        public bool PreeventAudioEnabled
        {
            get
            {
                return (bool)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Builds a new array on each call, holding the normal, motion, alarm and pre-event
        /// qualities in that order. Entries are not filtered, so an unset quality appears as
        /// whatever the indexer returns.
        /// </summary>
        public RecordingQualityDataObject[] AllQualitiesNvr
        {
            get
            {
                List<RecordingQualityDataObject> allQualities = new List<RecordingQualityDataObject>();
                allQualities.Add(NormalQuality);
                allQualities.Add(MotionQuality);
                allQualities.Add(AlarmQuality);
                allQualities.Add(PreeventQuality);
                return allQualities.ToArray();
            }
        }

        /// <summary>
        /// A different set of five: alarm, Stream1, Stream2, Stream3 and the default quality, in
        /// that order. AlarmQuality is the only member it shares with AllQualitiesNvr. The array is
        /// also new on each call, so changing it does not change the item.
        /// </summary>
        public RecordingQualityDataObject[] AllQualities
        {
            get
            {
                List<RecordingQualityDataObject> allQualities = new List<RecordingQualityDataObject>();
                allQualities.Add(AlarmQuality);
                allQualities.Add(Stream1Quality);
                allQualities.Add(Stream2Quality);
                allQualities.Add(Stream3Quality);
                allQualities.Add(DefaultRecordingQuality);
                return allQualities.ToArray();
            }
        }

        /// <summary>
        /// Defers entirely to the camera's encoder, so Camera and its Encoder must be set before
        /// this is called.
        /// </summary>
        public bool CanSetQuality(RecordingQualityDataObject recordingQualityDataObject)
        {
            return Camera.Encoder.CanSetQuality(recordingQualityDataObject);
        }

        /// <summary>
        /// Appears only in AllQualitiesNvr, not in AllQualities.
        /// </summary>
        [DataMember(StorageMode = StorageMode.BitIndex)]
        public RecordingQualityDataObject PreeventQuality
        {
            get
            {
                return (RecordingQualityDataObject)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        [DataMember(StorageMode = StorageMode.Stripe)]
        public bool NormalAudioEnabled
        {
            get
            {
                return (bool)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        [DataMember(StorageMode = StorageMode.Stripe)]
        public bool NormalRecording
        {
            get
            {
                return (bool) this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        [DataMember(StorageMode = StorageMode.BitIndex)]
        public RecordingQualityDataObject NormalQuality        {
            get
            {
                return (RecordingQualityDataObject)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        [DataMember(StorageMode = StorageMode.Stripe)]
        public bool MotionAudioEnabled
        {
            get
            {
                return (bool)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        [DataMember(StorageMode = StorageMode.BitIndex)]
        public RecordingQualityDataObject MotionQuality        {
            get
            {
                return (RecordingQualityDataObject)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Also read and written through the interface as NormalRecordingDuration; the constructor
        /// sets it to 1.
        /// </summary>
        [DataMember(StorageMode = StorageMode.Stripe)]
        public int MotionPrealarmTime        {
            get
            {
                return (int)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Not set by the constructor.
        /// </summary>
        [DataMember(StorageMode = StorageMode.Stripe)]
        public int MotionPostalarmTime        {
            get
            {
                return (int)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        [DataMember(StorageMode = StorageMode.Stripe)]
        public bool AlarmAudioEnabled
        {
            get
            {
                return (bool) this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        [DataMember(StorageMode = StorageMode.BitIndex)]
        public RecordingQualityDataObject AlarmQuality        {
            get
            {
                return (RecordingQualityDataObject) this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Also exposed through the interface as AlarmRecordingDuration; the constructor sets it to
        /// 1.
        /// </summary>
        [DataMember(StorageMode = StorageMode.Stripe)]
        public int AlarmPrealarmTime        {
            get
            {
                return (int) this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        [DataMember(StorageMode = StorageMode.Stripe)]
        public int AlarmPostalarmTime        {
            get
            {
                return (int) this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Also serves as the interface's NormalRecordingQuality.
        /// </summary>
        [DataMember(StorageMode = StorageMode.BitIndex)]
        public RecordingQualityDataObject Stream1Quality
        {
            get
            {
                return (RecordingQualityDataObject) this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Appears only in AllQualities.
        /// </summary>
        [DataMember(StorageMode = StorageMode.BitIndex)]
        public RecordingQualityDataObject DefaultRecordingQuality
        {
            get
            {
                return (RecordingQualityDataObject) this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        [DataMember(StorageMode = StorageMode.BitIndex)]
        public RecordingQualityDataObject Stream2Quality
        {
            get
            {
                return (RecordingQualityDataObject) this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        [DataMember(StorageMode = StorageMode.BitIndex)]
        public RecordingQualityDataObject Stream3Quality
        {
            get
            {
                return (RecordingQualityDataObject) this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        /// <summary>
        /// Stored as an int, as ValueDataType.Integer declares: the setter casts the enum to int
        /// and the getter casts the stored object back through int, so both sides must keep that
        /// shape.
        /// </summary>
        [DataMember(StorageMode = StorageMode.Stripe, ValueDataType = ValueDataType.Integer)]
        public RecordingEnum Recording
        {
            get
            {
                return (RecordingEnum) (int) this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (int) value;
            }
        }

        /// <summary>
        /// Same int round trip as Recording; the constructor defaults it to Continuous.
        /// </summary>
        [DataMember(StorageMode = StorageMode.Stripe, ValueDataType = ValueDataType.Integer)]
        public RecordingModeEnum NormalRecordingMode
        {
            get
            {
                return (RecordingModeEnum)(int) this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (int)value;
            }
        }

        /// <summary>
        /// Read-only through the interface and backed by Stream1Quality, not NormalQuality.
        /// </summary>
        RecordingQualityDataObject IVrmRecordingSettings.NormalRecordingQuality
        {
            get { return Stream1Quality; }
        }

        /// <summary>
        /// Interface writes land in MotionPrealarmTime, so setting the normal recording duration
        /// also changes the motion prealarm time.
        /// </summary>
        int IVrmRecordingSettings.NormalRecordingDuration
        {
            get { return MotionPrealarmTime; }
            set { MotionPrealarmTime = value; }
        }

        /// <summary>
        /// Defaults to Stream2, while RecordingStream and AlarmRecordingStream default to Stream1.
        /// </summary>
        [DataMember(StorageMode = StorageMode.Stripe, ValueDataType = ValueDataType.Integer)]
        public LiveStreamEnum LiveStream
        {
            get
            {
                return (LiveStreamEnum)(int) this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (int)value;
            }
        }

        [DataMember(StorageMode = StorageMode.Stripe, ValueDataType = ValueDataType.Integer)]
        public RecordingStreamEnum RecordingStream
        {
            get
            {
                return (RecordingStreamEnum)(int) this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (int)value;
            }
        }

        [DataMember(StorageMode = StorageMode.Stripe, ValueDataType = ValueDataType.Integer)]
        public RecordingStreamEnum AlarmRecordingStream
        {
            get
            {
                return (RecordingStreamEnum) (int) this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = (int)value;
            }
        }

        /// <summary>
        /// Forwards both reads and writes to AlarmQuality.
        /// </summary>
        RecordingQualityDataObject IVrmRecordingSettings.AlarmRecordingQuality
        {
            get { return AlarmQuality; }
            set { AlarmQuality = value; }
        }

        /// <summary>
        /// Backed by AlarmPrealarmTime, so the two always hold the same value.
        /// </summary>
        int IVrmRecordingSettings.AlarmRecordingDuration
        {
            get { return AlarmPrealarmTime; }
            set { AlarmPrealarmTime = value; }
        }

        #endregion Properties 
    }
}
