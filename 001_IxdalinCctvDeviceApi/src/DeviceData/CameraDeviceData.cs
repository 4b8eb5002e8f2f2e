namespace Ixdalin.Cctv.DeviceApi.DeviceData
{
    using System;
    using System.Collections.Generic;
    using System.Net;

    /// <summary>
    /// Camera properties
    /// </summary>
    public class CameraDeviceData : ICameraDeviceData
    {

        /// <summary>
        /// Is based on <see cref="IDeviceWithPredefinedPositions.PredefinedPositionsDictionary"/>.
        /// </summary>
        private Dictionary<int, string> predefinedPositionsDictionary;

        /// <summary>
        /// Is based on <see cref="IDeviceWithAuxCommands.AuxCommandsDictionary"/>.
        /// </summary>
        private Dictionary<int, string> auxCommandsDictionary;

        /// <summary>
        /// Is based on <see cref="IDeviceWithAuxCommands.AuxCommandsCollection"/>.
        /// </summary>
        private List<IAuxCommand> auxCommandsCollection;

        /// <summary>The device data of a camera (what <see cref="CameraDataConverter.ToCameraDeviceData"/> gives).</summary>
        public static ICameraDeviceData FromCamera(ICamera camera)
        {
            return camera.ToCameraDeviceData();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraDeviceData" /> class.
        /// </summary>
        /// <param name="id">The id.</param>
        public CameraDeviceData(Guid id)
            : this(id, Guid.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraDeviceData" /> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="serverId">The server id.</param>
        public CameraDeviceData(Guid id, Guid serverId)
        {
            // The short constructors set only the ids. Every other property stays null, zero or
            // false; with no providers the three collections come out empty, while
            // PredefinedPositions is null.
            this.ID = id;
            this.ServerId = serverId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraDeviceData"/> class.
        /// </summary>
        /// <param name="id">Camera id</param>
        /// <param name="serverId">server id</param>
        /// <param name="positionsProvider">Provider for predefined positions</param>
        /// <param name="auxCommandsProvider">Provider for auxCommands</param>
        /// <param name="displayName">The name of the camera.</param>
        /// <param name="networkAddress">The network address of the camera.</param>
        /// <param name="credentials">The service/user/administration credentials of the device.</param>
        /// <param name="connectionString">The user level connection string.</param>
        /// <param name="logicalNumber">The logical number of the camera.</param>
        /// <param name="inputNumber">Input number of the camera.</param>
        /// <param name="currentLiveStream">ID of the live stream.</param>
        /// <param name="configuredStream">ID of the configured stream.</param>
        /// <param name="isDome">Shall be true if the camera has a dome.</param>
        /// <param name="domeProtocol">The dome control protocol if the camera has a dome.</param>
        /// <param name="domePort">The port that can handle dome control commands.</param>
        /// <param name="domeAddress">The network address of the dome if the camera is a attached dome camera.</param>
        /// <param name="domeLeaseTimeSeconds">Takes dome lease time in seconds</param>
        /// <param name="isRoiEnabled">True if camera supports ROI.</param>
        /// <param name="isPanoramic">True if a panoramic lense is connected to camera.</param>
        /// <param name="progId">The Program ID, which is used to serialize the Camera, Encoder or Recorder as string.</param>
        /// <param name="protocol">The camera protocol. This is normally defined by CameraType</param>
        /// <param name="supportsUDPEncryption">Specifies if the camera supports UDP encryption</param>
        /// <param name="isVideoApiCompatible">True if the camera type is LiveVideo compatible.</param>
        /// <param name="isVideoSdkCompatible">True if the camera type is VSDK compatible.</param>
        /// <param name="isOnvifCamera">True if the camera is a ONVIF Camera.</param>
        /// <param name="isAllegiantCamera">True if the camera is a Allegiant Camera.</param>
        /// <param name="isRecordingCamera">True if it is possible to get a recorder for the camera.</param>
        /// <param name="deviceType">The device type of the camera.</param>
        /// <param name="streamingProtocol">The streaming protocol of the camera.</param>
        /// <param name="proxyAttachedCameraData">The proxy attached camera device data.</param>
        public CameraDeviceData(
            Guid id, 
            Guid serverId, 
            IDeviceWithPredefinedPositions positionsProvider,
            IDeviceWithAuxCommands auxCommandsProvider, 
            string displayName, 
            string networkAddress, 
            NetworkCredential credentials,
            string connectionString, 
            int logicalNumber, 
            int inputNumber, 
            int currentLiveStream, 
            int configuredStream,
            bool isDome,
            string domeProtocol, 
            int domePort,
            int domeAddress, 
            int domeLeaseTimeSeconds, 
            bool isRoiEnabled, 
            bool isPanoramic,
            string progId,
            string protocol,
            bool supportsUDPEncryption,
            bool isVideoApiCompatible, 
            bool isVideoSdkCompatible, 
            bool isOnvifCamera, 
            bool isAllegiantCamera,
            bool isRecordingCamera,
            string deviceType,
            StreamingProtocol streamingProtocol,
            IProxyAttachedCameraDeviceData proxyAttachedCameraData) : this(id, serverId)
        {
            // All values are stored as given, without validation. Credentials and the proxy data
            // are references shared with the caller, not copies.
            DisplayName = displayName;
            NetworkAddress = networkAddress;
            Credentials = credentials;
            ConnectionString = connectionString;
            LogicalNumber = logicalNumber;
            InputNumber = inputNumber;
            CurrentLiveStream = currentLiveStream;
            ConfiguredStream = configuredStream;
            IsDome = isDome;
            DomeProtocol = domeProtocol;
            DomePort = domePort;
            DomeAddress = domeAddress;
            DomeLeaseTimeSeconds = domeLeaseTimeSeconds;
            IsRoiEnabled = isRoiEnabled;
            IsPanoramic = isPanoramic;
            ProgId = progId;
            Protocol = protocol;
            SupportsUDPEncryption = supportsUDPEncryption;
            IsVideoApiCompatible = isVideoApiCompatible;
            IsVideoSdkCompatible = isVideoSdkCompatible;
            IsOnvifCamera = isOnvifCamera;
            IsAllegiantCamera = isAllegiantCamera;
            IsRecordingCamera = isRecordingCamera;
            DeviceType = deviceType;
            this.StreamingProtocol = streamingProtocol;
            ProxyAttachedCameraData = proxyAttachedCameraData;
            // The providers are kept as references and are not read here. The dictionaries and the
            // aux list are copied on first read, so they reflect the provider at that moment and
            // ignore later changes. Until that first read, the snapshot still depends on the live
            // source object.
            this.PositionsProvider = positionsProvider;
            this.AuxCommandsProvider = auxCommandsProvider;
        }


        /// <summary>
        /// Private and used only to feed the lazy copies. PredefinedPositions is not cached: it
        /// returns the provider's enumerable on every read, or null when there is no provider.
        /// </summary>
        private IDeviceWithPredefinedPositions PositionsProvider { get; }
        private IDeviceWithAuxCommands AuxCommandsProvider { get; }

        /// <summary>Gets the name of the camera.</summary>
        public string DisplayName { get; set; }

        /// <summary>Gets the network address of the camera.</summary>
        public string NetworkAddress { get; set; }

        /// <summary>Gets the service/user/administration credentials of the device.</summary>
        public NetworkCredential Credentials { get; set; }

        /// <summary>Gets the user level connection string.</summary>
        public string ConnectionString { get; set; }

        /// <summary>Gets the ID of the device.</summary>
        public Guid ID { get; }

        /// <summary>ID of the owning server</summary>
        public Guid ServerId { get; }

        /// <summary>Gets the physical loop-through port connection digital encoders to the analog matrix. The number can be used for indexing of SDK member collection CamRels.</summary>
        public int LogicalNumber { get; }

        /// <summary>Gets the input number of the camera.</summary>
        public Int32 InputNumber { get; set; }

        /// <summary>Gets the ID of the live stream.</summary>
        public Int32 CurrentLiveStream { get; }

        /// <summary>Gets the ID of the configured stream.</summary>
        public Int32 ConfiguredStream { get; }

        /// <summary>Gets a value indicating whether if the camera has a dome.</summary>
        public bool IsDome { get; set; }

        /// <summary>Gets the dome control protocol if the camera has a dome.</summary>
        public string DomeProtocol { get; set; }

        /// <summary>Gets the port that can handle dome control commands.</summary>
        public Int32 DomePort { get; set; }

        /// <summary>Gets the network address of the dome, if the camera is a attached dome camera.</summary>
        public Int32 DomeAddress { get; set; }

        /// <summary>Gets the dome lease time in seconds. The aux functions IRIS_CLOSE, IRIS_OPEN, FOCUS_NEAR and FOCUS_FAR will automatically stop after more than the specified
        ///          time without any &quot;keep-alive&quot; command.</summary>
        public int DomeLeaseTimeSeconds { get; set; }

        /// <summary>Gets a value indicating whether the camera supports ROI.</summary>
        public bool IsRoiEnabled { get; set; }

        /// <summary>Gets a value indicating whether a panoramic lense is connected to camera.</summary>
        public bool IsPanoramic { get; set; }

        /// <summary>Gets the program ID.</summary>
        public string ProgId { get; set; }

        /// <summary>Gets the protocol.</summary>
        public string Protocol { get; set; }

        /// <summary>Gets a value indicating whether the camera supports UDP encryption.</summary>
        public bool SupportsUDPEncryption { get; set; }

        /// <summary>Gets a value indicating whether the camera type is LiveVideo compatible.</summary>
        public bool IsVideoApiCompatible { get; set; }

        /// <summary>Gets a value indicating whether the camera type is VSDK compatible.</summary>
        public bool IsVideoSdkCompatible { get; set; }

        /// <summary>Gets a value indicating whether this instance is a Onvif camera.</summary>
        public bool IsOnvifCamera { get; set; }

        /// <summary>Gets a value indicating whether this instance is a Allegiant camera.</summary>
        public bool IsAllegiantCamera { get; set; }

        /// <summary>Gets or sets a value indicating whether this instance is a DiBos camera.</summary>
        public bool IsDibosCamera { get; set; }

        /// <summary>Gets a value indicating whether it is possible to get a recorder for the camera.</summary>
        public bool IsRecordingCamera { get; set; }

        /// <summary>
        /// The device type of the camera that can be used by dynamicDecoder to find a decoderlayer
        /// </summary>
        public string DeviceType { get; set; }

        /// <summary>
        /// Protocol used for communination
        /// </summary>
        public StreamingProtocol StreamingProtocol { get; set; }

        /// <summary>Gets the proxy attached camera device data.</summary>
        public IProxyAttachedCameraDeviceData ProxyAttachedCameraData { get; set; }

        /// <summary>
        /// Gets the predefined positions
        /// </summary>
        public IEnumerable<IPredefinedPosition> PredefinedPositions => this.PositionsProvider?.PredefinedPositionsEnumerable;

        /// <summary>
        /// Gets the predefined position dictionary
        /// </summary>
        public Dictionary<int, string> PredefinedPositionsDictionary
        {
            get
            {
                // Built once and then always the same instance, so changes a caller makes to the
                // returned dictionary remain in this object and are seen by later readers.
                if (this.predefinedPositionsDictionary == null)
                {
                    // The copy constructor throws ArgumentNullException when the provider's
                    // dictionary is null, so a provider must return a dictionary, possibly an
                    // empty one. Duplicate keys cannot arise, since the source is itself a
                    // dictionary.
                    this.predefinedPositionsDictionary = this.PositionsProvider != null ? new Dictionary<int, string>(this.PositionsProvider.PredefinedPositionsDictionary) : new Dictionary<int, string>();
                }

                return this.predefinedPositionsDictionary;
            }

            set
            {
                this.predefinedPositionsDictionary = value;
            }
        }

        /// <summary>
        /// Gets the list of aux commands for the ptz camera or LpRotator or deviceless LpRotator. Take note
        /// that for the LpRotator this will only return the aux commands when it has been parsed as an iptz wiper.
        /// And for the deviceless LpRotator this will always return an empty dictionary.
        /// </summary>
        public Dictionary<int, string> AuxCommandsDictionary
        {
            get
            {
                if (this.auxCommandsDictionary == null)
                {
                    // Same lazy copy as for the positions; an object without aux commands yields
                    // an empty dictionary, never null.
                    this.auxCommandsDictionary = this.AuxCommandsProvider != null ? new Dictionary<int, string>(this.AuxCommandsProvider.AuxCommandsDictionary) : new Dictionary<int, string>(); 
                }

                return this.auxCommandsDictionary;
            }

            set
            {
                this.auxCommandsDictionary = value;
            }
        }

        /// <summary>
        /// Gets the list of aux commands that are supported by the device.
        /// </summary>
        public List<IAuxCommand> AuxCommandsCollection
        {
            get
            {
                if (this.auxCommandsCollection == null)
                {
                    // Only the list is copied. The IAuxCommand objects have public setters and are
                    // shared with the provider, so editing one also changes the source's command.
                    // A null source sequence makes the List constructor throw.
                    this.auxCommandsCollection = this.AuxCommandsProvider != null ? new List<IAuxCommand>(this.AuxCommandsProvider.AuxCommandsCollection) : new List<IAuxCommand>();
                }

                return this.auxCommandsCollection;
            }

            set
            {
                this.auxCommandsCollection = value;
            }
        }

        /// <summary>
        /// Compare camera device data
        /// </summary>
        /// <param name="obj">Object to compare with</param>
        /// <returns>True if objects are equal</returns>
        public override bool Equals(object obj)
        {
            // Equality uses ID alone. ServerId, names and settings are ignored, so the same camera
            // id seen through two servers compares equal. The as cast also accepts derived
            // classes.
            var tmp = obj as CameraDeviceData;
            if (tmp != null)
            {
                return this.ID.Equals(tmp.ID);
            }

            return false;
        }

        /// <summary>
        /// Get the hashcode
        /// </summary>
        /// <returns>Hashcode value based of the properties</returns>
        public override int GetHashCode()
        {
            // Must stay based on ID alone to agree with Equals.
            return this.ID.GetHashCode();
        }
    }
}
