/*
 * Holds the persisted configuration of a camera in the object repository and gives each camera a
 * logical Number in the range 1 to 9999. Free numbers are found by scanning the broker's cameras
 * and kept in a static buffer that every instance shares. A camera takes a number from that buffer
 * when it is added to a broker, and a number set directly is removed from the buffer. Most
 * settings are data members read and written through the indexer, keyed by the calling property,
 * while virtual read-only properties supply defaults that subclasses override. The camera also
 * builds a CameraType, dome settings and location strings from the logical tree nodes that link to
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using Ixdalin.Utilities;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Exceptions;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.VideoSDK;
using Ixdalin.Collections.Generic;
using ObjectRepository.TypeSystem;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Cctv.DeviceApi.Config;
using log4net;
using System.Linq;
using System.Net;
using System.Security;
using ObjectRepository.TypeSystem.DataAttributes;

namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// Abstract base for cameras. The attributes register it with the VMS package under read-write
    /// security, and with the audit trail under the device category.
    /// </summary>
    [DataClass(typeof(VmsPackage), SecurityCheck = Secured.ReadWrite)]
    [AuditTrailClass(DomainCategory.Devices, "CameraDeviceType", new[] { ContextType.Task, ContextType.Task }, new[] { ContextType.Task, ContextType.Task, ContextType.Task }, false)]
    public abstract class CameraDataObject : CompositeDeviceDataObject, IAssignable, IConfigurableCamera, IDeviceWithVideoInput, IDeviceWithPredefinedPositions, IDeviceWithAuxCommands, IDisplayable
    {
        // The logger is named after VmsPackage rather than this class, so its entries appear under
        // the package's logger.
        private static readonly ILog Logger = LogManager.GetLogger(typeof (VmsPackage));

        #region Data members

        // Upper bound for logical numbers; a buffer scan covers 1 through this value.
        private static readonly int maxLogicalNumber = 9999;
        // How many free numbers one scan buffers. The buffer is refilled only when it is empty.
        private static readonly int freeLogicalNumbersCount = 350;
        // Static, so one buffer serves every camera and every broker in the process. Numbers
        // handed out from it are not checked against the broker again, so any number assigned
        // directly has to be removed from it.
        private static readonly HashSet<int> freeLogicalNumbers = new HashSet<int>();
        // Lock taken by SetLogialNumberToNextFreeNumber and SetNewLogicalNumber around every
        // access to the buffer.
        private static readonly object synchObject = new object();

        #region Constructors

        // Seeds defaults for a new camera. These writes go through the data member indexer like
        // any later assignment, and subclasses may overwrite them.
        protected CameraDataObject()
        {
            DomeAddress = 1;
            NumberOfAlarmTracks = 128;
            MaxAuxCommands = 57; //the camera with the smallest number of aux commands (VIDOS offers 57)
            MaxPredefinedPositions = 99; //the camera with the smallest number of predefined positions (VIDOS offers 99)
        }

        #endregion

        #region MaxLogicalNumber

        public static int MaxLogicalNumber
        {
            get { return maxLogicalNumber; }
        }

        #endregion

        #region CameraLogicalNumberBuffering

        // Collects the Number of every camera the broker holds and skips null entries. Equal
        // numbers collapse into one entry in the set.
        private static HashSet<int> GetOccupiedLogicalNumbers(ObjectBroker broker)
        {
            HashSet<int> cameraLogicalNumbers = new HashSet<int>();

            foreach (CameraDataObject camera in broker[typeof (CameraDataObject)])
            {
                if (camera != null)
                {
                    cameraLogicalNumbers.Add(camera.Number);
                }
            }

            return cameraLogicalNumbers;
        }

        // Rebuilds the buffer with the lowest unused numbers, counting up from 1, until
        // portionSize numbers are found or the range ends. Example: with cameras numbered 1, 2 and
        // 4 and a portionSize of 350, the buffer gets 3 and 5 through 353. When fewer numbers are
        // free than portionSize, the buffer holds all that remain.
        private static void FillFreeLogicalNumbersPortion(ObjectBroker broker, int portionSize)
        {
            // free logical numbers buffering must be enabled
            if (portionSize < 1)
            {
                return;
            }


            HashSet<int> cameraLogicalNumbers = GetOccupiedLogicalNumbers(broker);

            // The scan result replaces whatever the buffer held before.
            freeLogicalNumbers.Clear();

            for (int i = 1; i <= MaxLogicalNumber; ++i)
            {
                if (!cameraLogicalNumbers.Contains(i))
                {
                    freeLogicalNumbers.Add(i);
                    // Stops the scan once the portion is full; numbers above this point are found
                    // by a later scan.
                    if (freeLogicalNumbers.Count >= portionSize)
                    {
                        break;
                    }
                }
            }

            // no free logical number available
            if (freeLogicalNumbers.Count < 1)
            {
                // Reached only when every number from 1 through 9999 is taken. The error is logged
                // before it is thrown to the caller.
                MaxLogicalNumberReachedException exception = new MaxLogicalNumberReachedException(MaxLogicalNumber);
                Logger.ErrorFormat(exception.Message);
                throw exception;
            }
        }

        /// <summary>
        /// Returns a free logical number from the buffer. 
        /// If the buffer is empty it is filled with a new portion.
        /// </summary>
        /// <param name="broker">Broker to use</param>
        /// <returns>Some unused logical number</returns>
        private static int GetFreeLogicalNumber(ObjectBroker broker)
        {
            // The caller must hold synchObject, because the buffer is static and shared. The
            // broker is scanned only when the buffer is empty, not on every call.
            if (freeLogicalNumbers.Count == 0)
            {
                FillFreeLogicalNumbersPortion(broker, freeLogicalNumbersCount);
            }

            // Takes whichever number the set enumerates first and removes it, so the next call
            // gets a different number.
            int firstFreeLogicalNumber = freeLogicalNumbers.First();
            freeLogicalNumbers.Remove(firstFreeLogicalNumber);

            return firstFreeLogicalNumber;
        }

        // Assigns the camera the next buffered free number while holding the lock. Throws
        // MaxLogicalNumberReachedException when no number is left.
        public static void SetLogialNumberToNextFreeNumber(ObjectBroker broker, CameraDataObject camera)
        {
            lock (synchObject)
            {
                camera.Number = GetFreeLogicalNumber(broker);
            }
        }

        // Sets a chosen number after checking it against MaxLogicalNumber. The number is also
        // removed from the buffer, so GetFreeLogicalNumber cannot hand it to another camera.
        public void SetNewLogicalNumber(int logicalNumber)
        {
            lock (synchObject)
            {
                if (logicalNumber > MaxLogicalNumber)
                {
                    throw new MaxLogicalNumberReachedException(MaxLogicalNumber);
                }

                freeLogicalNumbers.Remove(logicalNumber);

                Number = logicalNumber;
            }
        }

        public static CameraDataObject FindLogicalNumber(ObjectBroker broker, int number)
        {
            // Returns the first camera whose Number equals the given value, or null when the
            // broker holds none.
            IExtent cameraExtent = broker[typeof (CameraDataObject)].Filter("Number", number);
            if (cameraExtent.Exists())
            {
                return cameraExtent.GetFirst() as CameraDataObject;
            }

            return null;
        }

        // Exchanges Numbers between this camera and the given one. Returns without any change when
        // both have the same Id.
        public void SwitchLogicalNumber(CameraDataObject camera)
        {
            // no need to switch on the same object
            if (Id.Equals(camera.Id))
            {
                return;
            }

            int oldNumber = Number;
            int newNumber = camera.Number;

            // This camera first moves to int.MaxValue so the two cameras never share a Number at
            // any step, which the Unique attribute on Number marks as not allowed. Example:
            // cameras with 5 and 8 go 5/8, then MaxValue/8, then MaxValue/5, then 8/5.
            Number = int.MaxValue;
            camera.Number = oldNumber;
            Number = newNumber;
        }

        // Empties the shared buffer, so the next assignment scans the broker again.
        public static void ClearLogicalNumberBuffer()
        {
            freeLogicalNumbers.Clear();
        }

        // Runs when the camera is added to a broker and gives it a fresh number, replacing any
        // Number it already had.
        protected override void OnBrokerAdd(ObjectBroker broker)
        {
            SetLogialNumberToNextFreeNumber(broker, this);
        }

        #endregion

        #endregion Data members

        #region Properties

        // Read from the parent when the parent is a network device; otherwise an empty string, for
        // example when the camera has no parent.
        [AuditTrailMember(DomainType.NetworkAddress, "NetworkAddress", IncludeMode.PostInclude)]
        public virtual string NetworkAddress
        {
            get
            {
                INetworkDevice networkDevice = Parent as INetworkDevice;
                if (networkDevice == null)
                {
                    return string.Empty;
                }
                return networkDevice.NetworkAddress;
            }
        }

        // The parent's credentials, or a new empty NetworkCredential when the parent is not a
        // network device.
        public virtual NetworkCredential Credentials
        {
            get
            {
                var networkDevice = Parent as Ixdalin.Cctv.DeviceApi.INetworkDevice;
                if (networkDevice == null)
                {
                    return new NetworkCredential();
                }
                return networkDevice.Credentials;
            }
        }

        public InstanceId InstanceId
        {
            // Builds a new InstanceId from Id and ServerId on every read.
            get { return new InstanceId(Id, ServerId); }
        }

        // These explicit ICamera members map the interface names onto this class's own properties.
        Guid ICamera.ID
        {
            get { return Id; }
        }

        bool ICamera.IsDomeEnabled
        {
            get { return IsDomeCamera; }
        }

        bool ICamera.IsRoiEnabled
        {
            get { return RoiEnabled; }
        }

        PanoramicMode ICamera.PanoramicMode
        {
            get { return PanoramicMode; }
        }


        #region virtual properties
        // One live stream by default; subclasses override this.
        public virtual int NumberOfLiveStreams => 1;

        public virtual bool RoiEnabled
        {
            get { return false; }
        }

        public virtual PanoramicMode PanoramicMode
        {
            get { return PanoramicMode.Unspecified; }
        }

        IDomeSettings ICamera.DomeSettings
        {
            get
            {
                // Only a VideoSDK camera that has a parent device gets dome settings; every other
                // camera gets null. DomePort is passed one higher, so a stored 0 reaches
                // DomeSettings as 1, and AuxCommands are passed adapted to IAuxCommand.
                if ((this is VideoSDKCameraDataObject cam) && (cam.ParentDevice != null))
                {
                    return new DomeSettings(DomePort + 1, DomeAddress, DomeLeaseTime, DomeProtocol, Adapt.Covariant<AuxCommandDataObject, IAuxCommand>(AuxCommands));
                }
                return null;
            }
        }

        #endregion

        #region memberCameraData

        [DataMember]
        public MountingPosition MountingPosition
        {
            // Stored as an int and cast back to the enum on read.
            get { return (MountingPosition)(int) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int) value; }
        }
        #endregion

        #region non_static-readonly properties

        ICameraType ICamera.Type
        {
            get { return Type; }
        }

        protected virtual ICameraType Type
        {
            // Builds a new CameraType on every read from the virtual properties below. The encoder
            // parent's FriendlyName becomes the firmware string, which is empty when the parent is
            // not an encoder. The VideoSDK flag is true only for VideoSDKCameraDataObject
            // instances.
            get
            {
                string firmwareVersion = string.Empty;
                EncoderDeviceDataObject encoder = Parent as EncoderDeviceDataObject;
                if (encoder != null)
                {
                    firmwareVersion = encoder.FriendlyName;
                }

                return new CameraType(IsVideoApiCompatible, this is VideoSDKCameraDataObject, Protocol, DeviceType, firmwareVersion,
                    IsReferenceImageCapable, StreamingProtocol);
            }
        }

        protected virtual bool IsVideoApiCompatible
        {
            // False by default; subclasses that support the video API override this.
            get { return false; }
        }

        /// <summary>
        /// Progress process identifier (PID).
        /// Note: the property sets identifier ignoring the argument.
        /// Progress process registers and unregisters itself in camera.
        /// </summary>
        public virtual string ProgId
        {
            get { return ""; }
            set
            {
            }
        }

        /// <summary>
        ///  Indicates whether the playback should offer instant playback for this
        ///  device or not.
        /// </summary>
        public virtual bool IsInstantPlaybackCompatible
        {
            get { return true; }
        }

        // No dual recording by default.
        public virtual DualRecordingEnum EnabledDualRecording { get { return DualRecordingEnum.NoRecording; } }

        protected virtual bool IsReferenceImageCapable
        {
            get { return false; }
        }

        protected virtual string DeviceType
        {
            get { return ""; }
        }

        public virtual string Protocol
        {
            get { return ""; }
        }

        public virtual bool IsITrackingSupported => false;

        public virtual bool IsThermalCamera => false;
        public virtual IEnumerable<ICamera> ThermalOpticalSwitchableCameras => new ICamera[0];

        public virtual StreamingProtocol StreamingProtocol
        {
            // Tcp by default. The value reaches CameraType through its seven-argument constructor.
            get { return StreamingProtocol.Tcp; }
        }

        // Both interface InputNumber members return the protected virtual property, so a subclass
        // overrides one property only; the default is input 1.
        int ICamera.InputNumber
        {
            get { return InputNumber; }
        }

        int IDeviceWithVideoInput.InputNumber
        {
            get { return InputNumber; }
        }

        protected virtual int InputNumber
        {
            get { return 1; }
        }

        public virtual bool SupportsUDPEncryption
        {
            get { return false; }
        }

        #endregion non-static readonly properties

        /// <summary>
        /// The identification number for the device (e.g. 1, 7). 
        /// </summary>
        [DataMember]
        [Unique(Instant = true)]
        public int Number
        {
            // The private setter means Number changes only through
            // SetLogialNumberToNextFreeNumber, SetNewLogicalNumber and SwitchLogicalNumber.
            get { return (int) this[MethodInfo.GetCurrentMethod()]; }
            private set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Number of alarm tracks per camera buffer.
        /// </summary>
        [DataMember(StorageMode = StorageMode.Managed)]
        public int NumberOfAlarmTracks
        {
            get { return (int) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Size of a single alarm track.
        /// </summary>
        [DataMember(StorageMode = StorageMode.Managed)]
        public int SizeOfAlarmTracks
        {
            get { return (int) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// The number that should be displayed, e.g. the number that is written on the switch.
        /// This can be useful in case of PVC camera on non-Ixdalin device.
        /// </summary>
        [DataMember]
        public string NumberDisplay
        {
            get { return (string) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        #region methods

        [DataMember]
        public virtual AudioDeviceDataObject AudioDevice
        {
            get
            {
                return (AudioDeviceDataObject) this[MethodInfo.GetCurrentMethod()];
            }
            set
            {
                this[MethodInfo.GetCurrentMethod()] = value;
            }
        }


        ///<summary>
        /// Gets the friendly location formatted as a string.
        ///</summary>
        /// <param name="camera">Camera with the location</param>
        /// <param name="broker">Core broker</param>
        /// <returns>The friendly location string, where origigan nodes are concatenated with '\' character.</returns>
        public static string Location(CameraDataObject camera, ObjectBroker broker)
        {
            // Joins the display names of the parents of all logical tree nodes linked to this
            // camera, sorted and separated by a comma and a space. Example: nodes under Lobby and
            // under Garage give "Garage, Lobby". Equal names are kept, so two nodes under Lobby
            // give "Lobby, Lobby". Nodes without a parent are skipped, and if none remain the
            // unassigned text is returned.
            ArrayList locations = new ArrayList();
            IExtent logicalNodesExtent =
                broker[typeof (LogicalTreeNode)].Filter("LinkedObject", camera);

            foreach (LogicalTreeNode node in logicalNodesExtent)
            {
                if (node.Parent != null)
                {
                    locations.Add(node.Parent.DisplayName);
                }
            }

            if (locations.Count == 0)
            {
                return DefaultLocation();
            }
            else
            {
                // sort alphabeticaly
                locations.Sort();
                StringBuilder locationString = new StringBuilder();
                for (int i = 0; i < locations.Count; i++)
                {
                    locationString.Append((string) locations[i]);
                    if (i != locations.Count - 1)
                    {
                        locationString.Append(", ");
                    }
                }
                return locationString.ToString();
            }
        }

        public static string DefaultLocation()
        {
            // Localized text used for a camera that is linked to no tree node with a parent.
            return Res.UnassignedLocation;
        }


        ///<summary>
        /// Gets the friendly location formatted as a multiline string.
        ///</summary>
        /// <param name="camera">Camera with the location</param>
        /// <param name="broker">Core broker</param>
        /// <returns>The friendly location string, where origigan nodes are concatenated with new line character.</returns>
        public static string FullLocation(CameraDataObject camera, ObjectBroker broker)
        {
            // Like Location, but each entry is the full path from the tree root down to the node's
            // parent, joined with backslashes. Entries are sorted and separated by CR LF. Example:
            // a node under Site\Floor1 and one under Site\Garage give those two paths on two
            // lines.
            ArrayList locations = new ArrayList();
            IExtent logicalNodesExtent =
                broker[typeof (LogicalTreeNode)].Filter("LinkedObject", camera);

            foreach (LogicalTreeNode node in logicalNodesExtent)
            {
                // A node without a parent adds no entry, as in Location.
                if (node.Parent == null)
                {
                    continue;
                }
                StringBuilder treePath = new StringBuilder(128);
                GetLogicalPath(node.Parent, treePath);
                locations.Add(treePath.ToString());
            }

            if (locations.Count == 0)
            {
                return Res.UnassignedLocation;
            }
            else
            {
                // sort alphabeticaly
                locations.Sort();
                StringBuilder locationString = new StringBuilder();
                for (int i = 0; i < locations.Count; i++)
                {
                    locationString.Append((string) locations[i]);
                    if (i != locations.Count - 1)
                    {
                        locationString.Append("\r\n");
                    }
                }
                return locationString.ToString();
            }
        }

        private static void GetLogicalPath(LogicalTreeNode node, StringBuilder sb)
        {
            // Recurses to the root first, so names are appended from root to node. Example: Site
            // above Floor1 yields Site\Floor1.
            if (node.Parent != null)
            {
                GetLogicalPath(node.Parent, sb);
                sb.Append('\\');
            }

            sb.Append(node.DisplayName);
        }

        // True by default; subclasses override this.
        public virtual bool HasDomeProtocol => true;

        [DataMember(StorageMode = StorageMode.Managed)]
        public virtual bool IsDomeCamera
        {
            get { return (bool) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public virtual string DomeProtocol
        {
            get { return (string) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(StorageMode = StorageMode.Stripe)]
        public virtual int DomePort
        {
            // The stored value; ICamera.DomeSettings adds one to it.
            get { return (int) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(typeof (PredefinedPositionDataObject), Binding.Composite)]
        public ValueCollection<PredefinedPositionDataObject> PredefinedPositions
        {
            // Wraps the stored value in a new ValueCollection on every read, with this camera
            // passed as the owner.
            get { return new ValueCollection<PredefinedPositionDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
        }

        [AuditTrailMember(DomainType.Configuration, "MaxPredefinedPositions", IncludeMode.PreInclude, DomainCategory.Devices)]
        [DataMember]
        public int MaxPredefinedPositions
        {
            get { return (int) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        // Cache for PredefinedPositionsEnumerable; null until the first read.
        private List<IPredefinedPosition> predefinedPositions = null;

        /// <summary>
        /// List of predefined positions of the camera
        /// </summary>
        public IEnumerable<IPredefinedPosition> PredefinedPositionsEnumerable
        {
            get
            {
                // Built once, on the first read, from PredefinedPositionListModel and reused after
                // that. A camera that is not an IDomeCamera caches an empty list.
                if (predefinedPositions == null)
                {
                    predefinedPositions = new List<IPredefinedPosition>();
                    var domeCam = this as IDomeCamera;
                    if (domeCam != null)
                    {
                        PredefinedPositionListModel pm = new PredefinedPositionListModel(domeCam);
                        foreach (IPredefinedPosition predefinedPosition in pm.PredefinedPositions)
                        {
                            predefinedPositions.Add(predefinedPosition);
                        }
                    }

                }
                return predefinedPositions;
            }
        }
        
        // Cache for PredefinedPositionsDictionary. The setter replaces it, and setting it to null
        // makes the next read rebuild it.
        private Dictionary<int, string> predefinedPositionsDictionary = null;

        /// <summary>
        /// Getter for the predefined positions
        /// The key is the position number and value is the position name
        /// </summary>
        public virtual Dictionary<int, string> PredefinedPositionsDictionary
        {
            get
            {                
                // Built from the cached position list. Dictionary.Add throws ArgumentException if
                // two positions share a PosNr.
                if (predefinedPositionsDictionary == null)
                {
                    predefinedPositionsDictionary = new Dictionary<int, string>();
                    foreach (IPredefinedPosition predefinedPosition in PredefinedPositionsEnumerable)
                    {
                        predefinedPositionsDictionary.Add(predefinedPosition.PosNr, predefinedPosition.PosName);
                    }
                }
                return predefinedPositionsDictionary;
            }
            set { predefinedPositionsDictionary = value; }
        }

        [DataMember(typeof (SerialPortDataObject), Binding.Composite)]
        public ValueCollection<SerialPortDataObject> SerialPorts
        {
            get { return new ValueCollection<SerialPortDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
        }

        [DataMember(typeof (AuxCommandDataObject), Binding.Composite)]
        public ValueCollection<AuxCommandDataObject> AuxCommands
        {
            get { return new ValueCollection<AuxCommandDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
        }

        [AuditTrailMember(DomainType.Configuration, "MaxAuxCommands", IncludeMode.PreInclude, DomainCategory.Devices)]
        [DataMember]
        public int MaxAuxCommands
        {
            get { return (int) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// List of aux commands of the camera
        /// </summary>
        public IEnumerable<IAuxCommand> AuxCommandsCollection
        {
            get
            {
                // Unlike the predefined positions, this creates a new AuxCommandListModel on every
                // read. Cameras that are not dome cameras get an empty sequence.
                var domeCamera = this as IDomeCamera;
                if (domeCamera != null)
                {
                    AuxCommandListModel acm = new AuxCommandListModel(domeCamera);
                    return acm.AuxCommands;
                }
                return Enumerable.Empty<IAuxCommand>();
            }
        }

        private Dictionary<int, string> auxCommandsDictionary = null;

        /// <summary>
        /// Getter for the aux commands
        /// The key is the aux command number and value is the aux command name
        /// </summary>
        public virtual Dictionary<int, string> AuxCommandsDictionary
        {
            get
            {
                // Cached after the first read. A duplicate command Number makes Add throw
                // ArgumentException. Setting the property to null forces a rebuild from a fresh
                // AuxCommandsCollection.
                if (auxCommandsDictionary == null)
                {
                    auxCommandsDictionary = new Dictionary<int, string>();
                    foreach (IAuxCommand auxCommand in AuxCommandsCollection)
                    {
                        auxCommandsDictionary.Add(auxCommand.Number, auxCommand.Name);
                    }                    
                }
                return auxCommandsDictionary;
            }
            set { auxCommandsDictionary = value; }
        }

        [DataMember(StorageMode = StorageMode.Managed)]
        public int DomeAddress
        {
            get { return (int) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        // Lease time taken from the encoder's VideoSDK device type name; 0 when the parent is not
        // an encoder.
        public int DomeLeaseTime => Parent is EncoderDeviceDataObject encoder ? VideoSDKHelper.GetLeaseTimeSeconds(encoder.VsdkDeviceTypeName) : 0;

        [DataMember(StorageMode = StorageMode.Managed, ValueDataType = ValueDataType.Integer)]
        public AssignmentState AssignmentState
        {
            // Stored as an int and cast back to the enum on read.
            get { return (AssignmentState)(int) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int) value; }
        }

        #endregion

        IConfigurableEncoder IConfigurableCamera.Parent
        {
            // The parent seen as IConfigurableEncoder, or null when it is not one.
            get { return Parent as IConfigurableEncoder; }
        }

        #region video stream section
        public virtual int NumberOfVideoStreamsSettings
        {
            get
            {
                // Zero here, so VideoStreamSettings rejects every index in this class.
                return 0;
            }
        }

        [DataMember(StorageMode = StorageMode.Managed, ValueDataType = ValueDataType.Integer)]
        public LiveStreamEnum LiveStream
        {
            get { return (LiveStreamEnum)(int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = (int)value; }
        }

        public virtual IVideoStream VideoStreamSettings(int index)
        {
            // Accepts indexes 1 through NumberOfVideoStreamsSettings. With the base count of 0,
            // index 1 fails this first check and 0 or less fails the second. A subclass that
            // returns 2 and keeps this method gets a NullVideoStream for 1 and 2 and an exception
            // for 3.
            if (index > NumberOfVideoStreamsSettings)
            {
                throw new ArgumentOutOfRangeException("index", index, "index range > " + NumberOfVideoStreamsSettings + " is not allowed");
            }
            if (index < 1)
            {
                throw new ArgumentOutOfRangeException("index", index, "index range < 1 is not allowed");
            }
            return new NullVideoStream();
        }

        /// <summary>
        /// Sets the codec profile of stream <paramref name="index"/>; a camera without stream settings has none to set.
        /// </summary>
        public virtual void SetVideoStreamProfile(int index, int value)
        {
            throw new NotSupportedException("video stream profiles cannot be set on " + GetType().Name);
        }
        #endregion

        // The same object as StreamingGatewayChannel, seen through IProxyAttachedCamera.
        public IProxyAttachedCamera ProxyAttachedCamera => StreamingGatewayChannel;

        [DataMember(Binding.Composite)]
        public StreamingGatewayChannelDataObject StreamingGatewayChannel
        {
            get { return (StreamingGatewayChannelDataObject) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string Comment
        {
            get { return (string) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        // Both image resolution flags are false by default; subclasses override them.
        public virtual bool NeedsImageResolution => false;

        public virtual bool IsImageResolutionAvailable => false;

        #endregion
    }
}
