/*
 * Defines the Vcs package's data objects and a resource lookup helper. Their persisted properties
 * are kept in the DataObject indexer, keyed by the MethodInfo of the running accessor. The
 * redundant audio and camera objects wrap a primary device and forward most members to it. For
 * storage and backup settings, the camera's usePrimarySettings flag decides whether reads and
 * writes go to the primary camera or to the object's own stored values. Resources picks its
 * ResourceManager base name once, from the manifest resource names. AnyCameraDataObject takes its
 * connection details from its parent AnyEncoderDataObject and offers one fixed MPEG-2 stream
 * setting.
 */
using Ixdalin.Cctv.DeviceApi;
using INetworkDevice = Ixdalin.Cctv.DeviceApi.INetworkDevice;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository;
using ObjectRepository.Packages.App;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Packages.Video;
using ObjectRepository.Packages.VideoSDK;
using ObjectRepository.TypeSystem;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace ObjectRepository.Packages.Vcs
{
    /// <summary>
    /// Object that defines how to handle live images of a codec.
    /// </summary>
    [DataClass(typeof(VcsPackage))]
    public class CodecResolutionDataObject : DataObject
    {
        /// <summary>
        /// The getter unboxes with a uint cast, so the indexer must hold a boxed uint; a boxed int
        /// or null would throw InvalidCastException or NullReferenceException.
        /// </summary>
        [DataMember]
        public uint Coder
        {
            get { return (uint)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Identifies the codec for which the configuration should apply.
        /// </summary>
        [DataMember]
        public uint Codec
        {
            get { return (uint)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Height of the video device
        /// </summary>
        [DataMember]
        public int Height
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Width of the video device
        /// </summary>
        [DataMember]
        public int Width
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Actual height of the video device.
        /// </summary>
        [DataMember]
        public int ActualHeight
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Actual width of the video device.
        /// </summary>
        [DataMember]
        public int ActualWidth
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool IsSingleDefinition
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public int Skip
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// True if current live image and current playback image are not
        /// related to the same memory object.
        /// </summary>
        [DataMember]
        public bool IsCopy
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// True when cropping is on.
        /// </summary>
        [DataMember]
        public bool IsCropped
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool IsRoi
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool Flag
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Specifies the currently active video operation mode.
        /// </summary>
        [DataMember]
        public VideoOperationModeOptions VideoOperationMode
        {
            // The enum is stored as a plain int, so the setter casts to int and the getter unboxes
            // to int before converting back to the enum type.
            get { return (VideoOperationModeOptions)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        /// <summary>
        /// Indicates supported video operation mode options for current encoder
        /// </summary>
        [DataMember]
        public VideoOperationModeOptions SupportedVideoOperationModeOptions
        {
            // Uses the same int round trip as VideoOperationMode, so the stored value must be a
            // boxed int.
            get { return (VideoOperationModeOptions)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }
    }

    /// <summary>
    /// A data object representing the audio device from a redundant encoder.
    /// </summary>
    [DataClass(typeof(VcsPackage))]
    public class RedundantVcsAudioDataObject : VcsAudioDataObject, IRedundantDevice, INetworkDevice
    {
        /// <summary>
        /// Create a <see cref="RedundantVcsAudioDataObject"/> instance only for create new data object from data classes or
        /// copy the instance from another object.
        /// </summary>
        protected RedundantVcsAudioDataObject()
        {
        }

        #region Properties
        /// <summary>
        /// The wrapped device that AudioNumber, NetworkAddress and OriginalDevice all read through;
        /// this object keeps no copy of those values.
        /// </summary>
        [DataMember(Binding.Aggregate)]
        protected internal VcsAudioDataObject primaryAudioDevices
        {
            get { return (VcsAudioDataObject)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }
        #endregion

        /// <summary>
        /// Create a <see cref="RedundantVcsAudioDataObject"/> with specified AudioDeviceDataObject.
        /// </summary>
        /// <param name="primaryAudioDevices">The specified audio device.</param>
        public RedundantVcsAudioDataObject(AudioDeviceDataObject primaryAudioDevices)
        {
            // The as cast stores null when the argument is an AudioDeviceDataObject of any other
            // type.
            this.primaryAudioDevices = primaryAudioDevices as VcsAudioDataObject;
            // String concatenation uses the argument's ToString and prefixes a star, so a device
            // shown as "Hall" is named "*Hall"; a null argument gives just "*".
            _DisplayName = "*" + primaryAudioDevices;
        }

        /// <summary>
        /// Gets or sets the audio number.
        /// </summary>
        /// <value>
        /// A integer value representing the audio number.
        /// </value>
        public override int AudioNumber
        {
            get
            {
                // Both accessors go straight to the primary device, so a change on either object
                // is visible on both.
                return primaryAudioDevices.AudioNumber;
            }
            set
            {
                primaryAudioDevices.AudioNumber = value;
            }
        }

        /// <summary>
        /// Gets the network address.
        /// </summary>
        /// <value>
        /// The network address.
        /// </value>
        string INetworkDevice.NetworkAddress { get { return primaryAudioDevices.NetworkAddress; } }

        #region IRedundantDevice Members

        /// <summary>
        /// Gets the data object that is running this device.
        /// </summary>
        /// <value>
        /// The original device.
        /// </value>
        public DataObject OriginalDevice
        {
            // The redundant object reports the wrapped primary device as the one actually running.
            get { return primaryAudioDevices; }
        }

        #endregion
    }

    /// <summary>
    /// Data object for redundant video camera.
    /// </summary>
    [DataClass(typeof(VcsPackage))]
    public class RedundantVcsCameraDataObject : VcsCameraDataObject, IRedundantDevice
    {        
        /// <summary>
        /// Private, so instances with arguments come only from InitCreate, which also applies the
        /// redundancy mode.
        /// </summary>
        private RedundantVcsCameraDataObject(
            VcsCameraDataObject camera,
            string displayName,
            RedundantVcsEncoderDeviceDataObject encoder)
            : base(encoder)
        {
            _MotionEnabled = base._MotionEnabled;
            // The redundant camera's name is the primary's name with a star in front, for example
            // "Gate" becomes "*Gate".
            _DisplayName = "*" + displayName;
            // Assigned before the storage times below, because their setters forward to
            // PrimaryCamera when usePrimarySettings is on and skip the write while it is null.
            PrimaryCamera = camera;
            _MinStorageTime = base._MinStorageTime;
            _MaxStorageTime = base._MaxStorageTime;
        }

        /// <summary>
        /// Create a <see cref="RedundantVcsCameraDataObject"/> only for create new data object from data classes.
        /// </summary>
        protected RedundantVcsCameraDataObject()
        {
        }

        /// <summary>
        /// Creates a <see cref="RedundantVcsCameraDataObject"/> for the specified primary camera and encoder.
        /// </summary>
        public static RedundantVcsCameraDataObject InitCreate(
            VcsCameraDataObject camera,
            RedundantVcsEncoderDeviceDataObject encoder,
            bool usePrimarySettings)
        {
            // ChangeRedundantType returns early when the stored flag already equals the argument,
            // so the primary's settings are copied only if this call actually switches the mode.
            RedundantVcsCameraDataObject result = new RedundantVcsCameraDataObject(
                camera, camera.DisplayName, encoder);
            result.ChangeRedundantType(usePrimarySettings);
            return result;
        }

        /// <summary>
        /// Gets the video stream settings.
        /// </summary>
        /// <param name="index">The index from which the video stream settings should be returned.
        /// This parameter is zero based.</param>
        /// <returns>The requested video stream settings.</returns>
        public override IVideoStream VideoStreamSettings(int index)
        {
            // Stream settings are never held locally; every index is answered by the primary
            // camera.
            return PrimaryCamera.VideoStreamSettings(index);
        }

        #region Methods

        /// <summary>
        /// Changes the redundant type, between manual and automatic.
        /// </summary>
        /// <param name="usePrimarySettings">True to set it as a automatic, false as manual.</param>
        public void ChangeRedundantType(bool usePrimarySettings)
        {
            // Returning early leaves the object's own stored values untouched when the mode is
            // applied again unchanged.
            if (this.usePrimarySettings == usePrimarySettings)
                return;

            // The flag must be set before the copy below: with it false, the setters of
            // BackupLocation, BackupSchedule, BackupStoragePath and BackupTime write into this
            // object's storage instead of back into the primary.
            this.usePrimarySettings = usePrimarySettings;

            if (!this.usePrimarySettings)
            {
                // Switching to manual takes a snapshot. If the primary's MinStorageTime is 1440,
                // the own value becomes 1440 and keeps it when the primary later changes.
                // Switching to automatic copies nothing and leaves the stored values unused.
                _MinStorageTime = PrimaryCamera.MinStorageTime;
                _MaxStorageTime = PrimaryCamera.MaxStorageTime;
                BackupLocation = PrimaryCamera.BackupLocation;
                BackupSchedule = PrimaryCamera.BackupSchedule;
                BackupStoragePath = PrimaryCamera.BackupStoragePath;
                BackupTime = PrimaryCamera.BackupTime;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Used to obtain if the primary settings are used, for expose properties that are active
        /// only when the primary settings weren't used.
        /// </summary>
        [DataMember]
        internal bool usePrimarySettings
        {
            // The setter is private, so only ChangeRedundantType changes the mode.
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            private set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// The data object for primary camera.
        /// </summary>
        /// <value>The primary camera.</value>
        [DataMember(Binding.Aggregate)]
        public VcsCameraDataObject PrimaryCamera
        {
            get { return (VcsCameraDataObject)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        public override int VideoInputNumber
        {
            get
            {
                // Video input numbering is always shared with the primary camera, in both
                // directions.
                return PrimaryCamera.VideoInputNumber;
            }
            set
            {
                PrimaryCamera.VideoInputNumber = value;
            }
        }

        public override ValueCollection<ObjectRepository.Packages.RecordingSettings.RecordingSettingsDataItem> RecordingSettings
        {
            // Returns whatever collection the primary camera returns; this object has no recording
            // settings of its own.
            get { return PrimaryCamera.RecordingSettings; }
        }

        /// <summary>
        /// Gets or sets the dynamic min storage time configuration. 
        /// </summary>
        /// <value>The min storage time in minutes, MinStorageTime.</value>
        [DataMember(TypeKey = "MinStorageTime")]
        protected int _MinStorageTime
        {
            // In automatic mode the getter reads the primary and the setter writes the primary,
            // skipping the write when there is none. In manual mode both use this object's indexer
            // storage. The same pattern repeats for MaxStorageTime, BackupTime, BackupStoragePath,
            // BackupSchedule and BackupLocation.
            get
            {
                if (usePrimarySettings)
                    return PrimaryCamera.MinStorageTime;

                return (int)this[MethodInfo.GetCurrentMethod()];
            }
            set
            {
                if (usePrimarySettings)
                {
                    if ( PrimaryCamera != null)
                    {
                        PrimaryCamera.MinStorageTime = value;
                    }
                } else
                {
                    this[MethodInfo.GetCurrentMethod()] = value;
                }
            }
        }

        [DataMemberReference]
        public override int MinStorageTime
        {
            get
            {
                // Routing through _MinStorageTime gives the public property and the data member
                // the same mode branching.
                return _MinStorageTime;
            }
            set
            {
                _MinStorageTime = value;
            }
        }

       /// <summary>
       /// Gets or sets the dynamic max storage time configuration. 
       /// </summary>
       /// <value>The max storage time in minutes, MaxStorageTime.</value>
        [DataMember(TypeKey = "MaxStorageTime")]
        protected int _MaxStorageTime
        {
            get
            {
                // In automatic mode the primary's value is returned, so any own value stored
                // earlier is ignored until manual mode is chosen again.
                if (usePrimarySettings)
                    return PrimaryCamera.MaxStorageTime;

                return (int)this[MethodInfo.GetCurrentMethod()];
            }
            set
            {
                if (usePrimarySettings)
                {
                    if (PrimaryCamera != null)
                    {
                        PrimaryCamera.MaxStorageTime = value;
                    }
                } else
                {
                    this[MethodInfo.GetCurrentMethod()] = value;
                }
            }
        }

        [DataMemberReference]
        public override int MaxStorageTime
        {
            get
            {
                // Goes through _MaxStorageTime, so it follows the same automatic or manual rule.
                return _MaxStorageTime;
            }
            set
            {
                _MaxStorageTime = value;
            }
        }
       
        public override bool KeepProtection
        {
            get
            {
                // Unlike the storage times, manual mode here uses the base class implementation
                // rather than this class's indexer storage, and ChangeRedundantType does not copy
                // this value.
                if (usePrimarySettings)
                    return PrimaryCamera.KeepProtection;

                return base.KeepProtection;
            }
            set
            {
                if (usePrimarySettings)
                {
                    if (PrimaryCamera != null)
                    {
                        PrimaryCamera.KeepProtection = value;
                    }
                } else
                {
                    base.KeepProtection = value;
                }
            }
        }

        /// <summary>
        /// The duration in minutes that the archive should span before the recorded data should be backed up.
        /// </summary>
        [DataMember]      
        public override int BackupTime
        {
            get
            {
                // Example: with usePrimarySettings true, setting BackupTime to 60 changes the
                // primary camera's BackupTime to 60 and leaves this object's stored value as it
                // was.
                if (usePrimarySettings)
                    return PrimaryCamera.BackupTime;

                return (int)this[MethodInfo.GetCurrentMethod()];
            }
            set
            {
                if (usePrimarySettings)
                {
                    if (PrimaryCamera != null)
                    {
                        PrimaryCamera.BackupTime = value;
                    }
                } else
                {
                    this[MethodInfo.GetCurrentMethod()] = value;
                }
            }
        }

        /// <summary>
        /// This property stores the backup directory line when the backup of continuous recordings is activated.
        /// </summary>
        [DataMember]
        public override string BackupStoragePath
        {
            get
            {

            	// Like the other backup settings, the automatic branch reads the primary's path,
            	// and manual mode reads the string kept in this object's storage.
            	if (usePrimarySettings)
                return PrimaryCamera.BackupStoragePath;
            	
               return (string) this[MethodInfo.GetCurrentMethod()];
            }
            set
            {
                if (usePrimarySettings)
                {
                    if (PrimaryCamera != null)
                    {
                        PrimaryCamera.BackupStoragePath = value;
                    }
                } else
                {
                    this[MethodInfo.GetCurrentMethod()] = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the backup schedule.
        /// </summary>
        /// <value>The backup schedule.</value>
        [DataMember]
        public override Schedules.ScheduleDataObject BackupSchedule
        {
            get
            {
                // In automatic mode both the primary and the redundant camera return the same
                // schedule, since the primary's is returned directly.
                if (usePrimarySettings)
                    return PrimaryCamera.BackupSchedule;

                return (Schedules.ScheduleDataObject) this[MethodInfo.GetCurrentMethod()];
            }
            set
            {
                if (usePrimarySettings)
                {
                    if (PrimaryCamera != null)
                    {
                        PrimaryCamera.BackupSchedule = value;
                    }
                } else
                {
                    this[MethodInfo.GetCurrentMethod()] = value;
                }
            }
        }

        /// <summary>
        /// Assigns the next free logical number and the archive id to this camera.
        /// </summary>
        /// <param name="broker"></param>
        protected override void OnBrokerAdd(ObjectBroker broker)
        {
            // The logical number is assigned before the archive id when the object is added to the
            // broker.
            SetLogialNumberToNextFreeNumber(broker, this);
            SetArchiveId(broker);
        }

        DataObject IRedundantDevice.OriginalDevice
        {
            // The explicit interface implementation exposes the primary camera as the original
            // device.
            get { return PrimaryCamera; }
        }

        [DataMember]
        public override RecordingSettings.BackupLocation BackupLocation
        {
            get
            {
                if (usePrimarySettings)
                    return PrimaryCamera.BackupLocation;

                // The location is stored as an int, and the getter unboxes it to int before
                // converting it to the enum.
                return (RecordingSettings.BackupLocation)(int)this[MethodInfo.GetCurrentMethod()];
            }
            set
            {
                if (usePrimarySettings)
                {
                    if (PrimaryCamera != null)
                    {
                        PrimaryCamera.BackupLocation = value;
                    }
                } else
                {
                    this[MethodInfo.GetCurrentMethod()] = (int)value;
                }
            }
        }

        /// <summary>
        /// Not a data member and has no storage of its own: motion detection always belongs to the
        /// primary camera, and a write is dropped while there is no primary.
        /// </summary>
        protected bool _MotionEnabled
        {
            get
            {
                return PrimaryCamera.MotionEnabled;
            }
            set
            {
                if ( PrimaryCamera != null)
                {
                    PrimaryCamera.MotionEnabled = value;
                }
            }
        }

        /// <summary>
        /// Both accessors go through _MotionEnabled, so MotionEnabled always reflects the primary
        /// camera.
        /// </summary>
        public override bool MotionEnabled
        {
            get { return _MotionEnabled; }
            set { _MotionEnabled = value;}
        
        }

        [DataMember]
        public override AudioDeviceDataObject AudioDevice
        {
            get
            {
                // Returns null and ignores writes while there is no primary camera, instead of
                // throwing.
                if (PrimaryCamera != null)
                {
                    return PrimaryCamera.AudioDevice;
                }
                return null;
            }
            set
            {
                if (PrimaryCamera != null)
                {
                    PrimaryCamera.AudioDevice = value;
                }
            }
        }

        [DataMember]
        public override bool IsDomeCamera
        {
            get
            {
                // Reports false when there is no primary camera.
                return PrimaryCamera != null && PrimaryCamera.IsDomeCamera;    
            }
            set
            {
                if (PrimaryCamera != null)
                {
                    PrimaryCamera.IsDomeCamera = value;
                }
            }
        }

        [DataMember]
        public override string DomeProtocol
        {
            get
            {
                if (PrimaryCamera != null)
                {
                    return PrimaryCamera.DomeProtocol;
                }
                // An empty string stands for "no protocol" when there is no primary camera.
                return String.Empty;
            }
            set
            {
                if (PrimaryCamera != null)
                {
                    PrimaryCamera.DomeProtocol = value;
                }
            }
        }

        [DataMember]
        public override int DomePort
        {
            get
            {
                if (PrimaryCamera != null)
                {
                    return PrimaryCamera.DomePort;
                }
                // Reports port 0 when there is no primary camera; writes are dropped in that case.
                return 0;
            }
            set
            {
                if (PrimaryCamera != null)
                {
                    PrimaryCamera.DomePort = value;
                }
            }
        }
        #endregion
    }


    /// <summary>
    /// Looks up localized strings from this assembly's embedded resources, through a
    /// ResourceManager built once by the static constructor.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Assigned in the static constructor, so it is ready before any GetString call.
        /// </summary>
        static System.Resources.ResourceManager rm;
        static Assembly assembly = typeof(Resources).Assembly;
        /// <summary>
        /// Stays null unless a manifest resource name ends in "resources.resources"; concatenating
        /// null then acts as an empty string.
        /// </summary>
        static string prefix = null;

        internal static string VcsCamera
        {
            // Each read does a fresh lookup with the current UI culture; a key that is not present
            // yields null.
            get { return Resources.GetString("VcsCamera"); }
        }

        internal static string AnyEncoderDeviceType
        {
            get { return Resources.GetString("AnyEncoderDeviceType"); }
        }

        internal static string JpegCameraDeviceType
        {
            get { return Resources.GetString("JpegCameraDeviceType"); }
        }

        internal static string RtspCameraDeviceType
        {
            get { return Resources.GetString("RtspCameraDeviceType"); }
        }
        internal static string GetString(string name)
        {
            return rm.GetString(name);
        }
        
        internal static string GetString( string name, params object[] list)
        {
            // The looked-up text is used as a format pattern: "{0} of {1}" with 1 and 4 gives "1
            // of 4". A missing key passes null to String.Format, which throws
            // ArgumentNullException.
            return String.Format( rm.GetString(name), list);
        }
        private static object GetObject(string name, Type type)
        {
            // GetManifestResourceStream returns null for an unknown name. The stream, or that
            // null, is passed as the only argument to a constructor of the requested type.
            Stream s = assembly.GetManifestResourceStream(prefix + name);
            return Activator.CreateInstance(type, new object[] { s});
        }
        #region constructor
        /// <summary>
        /// Creation of the Resources object sets the ResourceName and Assembly which determine
        /// which resources will be returned when the Get function is called
        /// </summary>
        static Resources()
        {
            // Every name is checked, so if several match, the last one found sets the prefix.
            foreach (string s in assembly.GetManifestResourceNames())
            {
                // The name is lower-cased first, so the suffix match ignores case. For
                // "Foo.Resources.resources" the index is 4, which equals 23 minus 19, so the
                // prefix becomes "Foo.".
                int i = s.ToLower().LastIndexOf("resources.resources");
                // When no match is found, LastIndexOf returns -1, which the check rejects, so
                // prefix stays null and the base name is just "Resources".
                if ( i >= 0 && i == s.Length - "resources.resources".Length)
                {
                    prefix = s.Substring(0, i);
                }
            }
            // With prefix "Foo." the base name is "Foo.Resources", the name that ResourceManager
            // expects without the ".resources" extension.
            rm = new System.Resources.ResourceManager(prefix + "Resources", assembly);
        }
        #endregion
    }

    /// <summary>
    /// A camera under an AnyEncoderDataObject parent: connection, program id and protocol come from
    /// the parent, and it offers a single MPEG-2 stream setting.
    /// </summary>
    [DataClass(typeof(VcsPackage))]
    public class AnyCameraDataObject : CameraDataObject, VideoSDKCameraDataObject, INamedObject,
        VideoSDKDomeCamera, IDomeCamera, IConnectionStringProvider, IRestrictedLiveCamera, ISpecificCameraUrl
    {
        private AnyCameraDataObject()
        {
        }

        public AnyCameraDataObject(AnyEncoderDataObject encoder, string displayName)
        {
            // The encoder becomes the Parent that ParentDevice, Url and AnyEncoderType cast back
            // later, and live video is set to go through the router.
            this.Parent = encoder;
            _DisplayName = displayName;
            this.LiveStream = ObjectRepository.Packages.RecordingSettings.LiveStreamEnum.ThroughRouter;
        }

        /// <summary>
        /// The base class's input number is the persisted VideoInputNumber.
        /// </summary>
        protected override int InputNumber
        {
            get { return VideoInputNumber; }
        }

        [DataMember]
        public int VideoInputNumber
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        public VideoSDKConnectable ParentDevice
        {
            get
            {
                // A hard cast: a parent that is not a VideoSDKConnectable throws
                // InvalidCastException. ConnectionString, ProgId, StreamingProtocol and Protocol
                // all read through it.
                return (VideoSDKConnectable)Parent;
            }
        }

        public string ConnectionString
        {
            get
            {
                return ParentDevice.ConnectionString;
            }
        }

        public override string ProgId
        {
            get
            {
                return ParentDevice.ProgId;
            }
        }

        protected override bool IsVideoApiCompatible
        {
            get
            {
                return true;
            }
        }

        public override StreamingProtocol StreamingProtocol
        {
            get { return ParentDevice.StreamingProtocol; }
        }

        public override string Protocol
        {
            get
            {
                return ParentDevice.Protocol;
            }
        }

        protected override string DeviceType
        {
            get
            {
                // The as cast returns an empty type name for any VideoSDKConnectable parent other
                // than AnyEncoderDataObject; a parent of another kind has already thrown in
                // ParentDevice.
                AnyEncoderDataObject encoder = ParentDevice as AnyEncoderDataObject;

                if (encoder == null)
                {
                    return string.Empty;
                }

                return encoder.VsdkDeviceTypeName;
            }
        }
        public override bool HasDomeProtocol
        {
            get { return false; }
        }
        public override int NumberOfVideoStreamsSettings
        {
            // Exactly one stream setting is reported, and VideoStreamSettings below answers every
            // index with it.
            get { return 1; }
        }
        public override IVideoStream VideoStreamSettings(int index)
        {
            // A new Mpeg2VideoStream is created on each call and the index is not checked.
            return new Mpeg2VideoStream();
        }
        public override void SetVideoStreamProfile(int index, int value)
        {
            // Any other index or value throws InvalidOperationException; an accepted call changes
            // nothing, so the profile stays fixed.
            if (index != 1)
            {
                throw new InvalidOperationException("index not allowed");
            }
            if (value != 65536)
            {
                throw new InvalidOperationException("value=" + value + " is not allowed. Must be Mpeg2.");
            }
        }

        public bool SupportsLiveAudioReferenceImage
        {
            get { return false; }
        }

        [DataMember]
        public string CameraUrl
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        public string Url
        {
            get
            {
                // ?? replaces only null, so an empty CameraUrl is returned as is. A null CameraUrl
                // falls back to the parent encoder's Url.
                return CameraUrl ?? ((AnyEncoderDataObject)Parent).Url;
            }
        }

        public AnyEncoderTypeEnum AnyEncoderType
        {
            // Casts Parent directly, so this throws if the parent is not an AnyEncoderDataObject.
            get { return ((AnyEncoderDataObject)Parent).AnyEncoderType; }
        }
    }
}
