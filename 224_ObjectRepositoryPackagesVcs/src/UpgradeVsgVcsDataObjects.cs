/*
 * Converts BVIP cameras held as unmanaged cameras on streaming gateway objects into encoder device
 * objects with their own camera objects, then deletes the old cameras. Gateways are collected with
 * Add and processed together by UpgradeNewMajorVersion. For each gateway, AssembleEncoders groups
 * the matching cameras by URL and live connect mode through VsgCameraKey, CreateFrom builds one
 * encoder per group, and Migrate repoints every listed reference from an old camera to its
 * replacement. VsgEncoderStructure carries state between these steps: CreateFrom records a new
 * channel for each old camera, and UpgradeNewMajorVersion reads those pairs back to delete the old
 * camera and pass its logical number on. All lookups and removals go through the ObjectBroker
 * given to the constructor.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using log4net;
using ObjectRepository;
using Obj = ObjectRepository.Packages;
namespace ObjectRepository.Packages.Vcs
{
    /// <summary>
    /// Responsible for upgrading VSG Data Objects to VCS Data Objects.
    /// </summary>
    internal class UpgradeVsgVcsDataObjects
    {
        private static readonly ILog Logger = log4net.LogManager.GetLogger(typeof(UpgradeVsgVcsDataObjects));
        /// <summary>
        /// Broker used for every lookup by type and filter and for removing the old cameras; it is
        /// also handed down to the static helpers.
        /// </summary>
        private readonly ObjectBroker objectBroker;
        /// <summary>
        /// Gateways queued by Add; nothing happens to them until UpgradeNewMajorVersion walks this
        /// list in insertion order.
        /// </summary>
        private readonly List<Nvr.StreamingGatewayDataObject> streamingGatewayDataObjects = new List<Nvr.StreamingGatewayDataObject>();
        internal UpgradeVsgVcsDataObjects(ObjectBroker objectBroker)
        {
            // The broker is stored as given; every later query and removal depends on it.
            this.objectBroker = objectBroker;
        }
        internal void Add(Nvr.StreamingGatewayDataObject streamingGatewayDo)
        {
            // Only queues the gateway; adding the same object twice makes UpgradeNewMajorVersion
            // process it twice.
            streamingGatewayDataObjects.Add(streamingGatewayDo);
        }
        internal void UpgradeNewMajorVersion(int newMajorVersion)
        {
            // Times the whole migration of all queued gateways; the elapsed milliseconds go into
            // the closing log line.
            var sw = new Stopwatch();
            sw.Start();
            Logger.InfoFormat("Begin Migration of {0} Streaming Gateways for BVIP Encoders (newMajorVersion={1})", streamingGatewayDataObjects.Count, newMajorVersion);
            foreach (var streamingGatewayDo in streamingGatewayDataObjects)
            {
                // A gateway with zero or negative lines gets 32 before its cameras are migrated,
                // e.g. 0 or -1 becomes 32 while 8 stays 8.
                if (streamingGatewayDo.NumberOfLines <= 0)
                {
                    streamingGatewayDo.NumberOfLines = 32;
                }
                Logger.InfoFormat("Begin Migration of Streaming Gateway '{0}' (NumberOfLines={1})", streamingGatewayDo, streamingGatewayDo.NumberOfLines);
                // Only unmanaged cameras flagged as BVIP are grouped; ToList fixes the groups
                // before the gateway's camera list is changed below.
                var vsgEncoderStructures = AssembleEncoders(streamingGatewayDo, streamingGatewayCamera => streamingGatewayCamera.IsBvipCamera).ToList();
                Logger.InfoFormat("Begin Creation/Migration of {0} Encoder(s)", vsgEncoderStructures.Count());
                // migrate each Encoder+Camera+OldSettings (VsgEncoderStructure) to a CORRESPONDING VcsDataObject with name/version/campos etc. and re-add it to the VSG
                foreach (var vsgEncoderStructure in vsgEncoderStructures)
                {
                    // migrate from VSG-camera-/-channel-/-settings-data to a NEW EncoderDeviceDataObject and add it to the Gateway
                    var newEncoderDeviceDO = CreateFrom(vsgEncoderStructure, objectBroker);
                    // CreateFrom has already assigned a channel to every camera in the structure,
                    // so the loop below never sees a null channel; running it before CreateFrom
                    // would leave each channel null.
                    streamingGatewayDo.AddEncoder(newEncoderDeviceDO);
                    // Channels holds one entry per grouped camera, so this count equals the number
                    // of cameras moved onto the encoder.
                    Logger.InfoFormat("Added Encoder '{0}' with {1} channels", newEncoderDeviceDO.DisplayName, vsgEncoderStructure.Channels.Count());
                    // foreach camera in encoder: change its LogicalID and use this cam for the new NetworkCameraDO (VcsCameraDataObject) with FK to gateway and encoder resp.
                    foreach (var vsgCamChannelTuple in vsgEncoderStructure.CamerasAndChannels)
                    {
                        var oldCam = vsgCamChannelTuple.Key;
                        var channel = vsgCamChannelTuple.Value;
                        // Number and name are read before the old camera is removed from the
                        // gateway and deleted from the broker, because both are still needed
                        // afterwards.
                        var savedLogicalNumber = oldCam.Number;
                        var savedDisplayName = oldCam.DisplayName;
                        // The old camera is detached from the gateway first, then removed from the
                        // broker, and only after that does the new camera take over its logical
                        // number.
                        streamingGatewayDo.RemoveUnmanagedCamera(oldCam);
                        objectBroker.Remove(oldCam); // must explicitely delete the whole object
                        // channel.Camera is the new camera that CreateFrom linked to this channel,
                        // so the old logical number ends up on its replacement.
                        channel.Camera.SetNewLogicalNumber(savedLogicalNumber);
                        Logger.InfoFormat("Removed old StreamingGatewayCameraDataObject '{0}' and reused LogicalNumber: {1}", savedDisplayName, savedLogicalNumber);
                    }
                }
            }
            sw.Stop();
            Logger.InfoFormat("End Migration of {0} Streaming Gateways ({1} ms)", streamingGatewayDataObjects.Count, sw.ElapsedMilliseconds);
        }
        private static Obj.Vms.EncoderDeviceDataObject CreateFrom(VsgEncoderStructure encoderStructure, ObjectBroker objectBroker)
        {
            // Cameras returns a copy, so Assign below can overwrite dictionary values while this
            // list is looped over.
            var cams = encoderStructure.Cameras.ToList();
            Logger.InfoFormat("Begin creation of LiveConnectMode='{0}'-Encoder '{1}' with {2} streaming gateway channel camera(s)", encoderStructure.LiveConnectMode, encoderStructure.IpAddress, cams.Count);
            // 1) now create the Encoder + New Cameras that are migrated from channels
            VcsEncoderDeviceDataObject ecd = new VcsEncoderDeviceDataObject();
            // values taken from the EncoderDeviceDataObject ctor
            ecd.ProgId = "GCA.VIP.DeviceProxy";
            // These fixed defaults apply to every migrated encoder regardless of the old camera's
            // settings.
            ecd.DeviceType = Obj.Vms.EncoderDeviceTypeEnum.Generic;
            ecd.NetworkAddress = encoderStructure.IpAddress;
            ecd.DisplayName = encoderStructure.IpAddress;
            // Two encoder streams are set here, so CreateVcsCameraDataObject always takes its
            // two-stream branch for encoders built by this method.
            ecd.NumEncoderStreams = 2;
            ecd.VsdkDeviceTypeName = "dteUnknown";
            ecd.VrmDeviceType = string.Empty;
            ecd.FriendlyName = string.Empty;
            ecd.EncoderFamily = Obj.Vms.ChipSet.Unknown;  // to be suitable for Unit tests
            ecd.IsDomeCamera = false;
            ecd.ConfigurationMode = VcsDeviceConfigurationModeEnum.Generic;
            ecd.DualRecordingCapability = Obj.Vms.DualRecordingCapabilityEnum.NotSupported;
            // copy over existing settings
            ecd.Password = encoderStructure.Password;
            // 1a) create the new Cameras (VSG: StreamingGatewayCameraDataObject -> VCS: VcsCameraDataObject)
            foreach (var streamingGatewayCameraDataObject in cams)
            {
                // Each old camera gets its own new channel object, which ends up linked both to
                // the new camera and to the structure.
                var streamingGatewayChannelDataObject = new Nvr.StreamingGatewayChannelDataObject();
                // Recording the channel in the structure is what lets UpgradeNewMajorVersion later
                // find the new camera for this old camera through CamerasAndChannels.
                encoderStructure.Assign(streamingGatewayCameraDataObject, streamingGatewayChannelDataObject);
                var camDisplayName = streamingGatewayCameraDataObject.DisplayName;
                var cameraUrl = streamingGatewayCameraDataObject.Url;
                Logger.InfoFormat("Start Migration of OldCamera: {0}", camDisplayName);
                Logger.InfoFormat("Migration of General Settings");
                streamingGatewayChannelDataObject.Name = camDisplayName;
                streamingGatewayChannelDataObject.Url = cameraUrl;
                streamingGatewayChannelDataObject.GatewayLineNumber = streamingGatewayCameraDataObject.GatewayLineNumber;
                streamingGatewayChannelDataObject.LiveConnectMode = streamingGatewayCameraDataObject.LiveConnectMode;
                streamingGatewayChannelDataObject.LineNumber = streamingGatewayCameraDataObject.LineNumber;
                streamingGatewayChannelDataObject.StreamingProtocol = streamingGatewayCameraDataObject.StreamingProtocol;
                Logger.InfoFormat("Migration of Recording Settings");
                streamingGatewayChannelDataObject.IsBufferedRecording = streamingGatewayCameraDataObject.IsBufferedRecording;
                streamingGatewayChannelDataObject.MinStorageTime = streamingGatewayCameraDataObject.MinStorageTime;
                streamingGatewayChannelDataObject.MaxStorageTime = streamingGatewayCameraDataObject.MaxStorageTime;
                streamingGatewayChannelDataObject.ScheduledRecordingSet = streamingGatewayCameraDataObject.ScheduledRecordingSet;
                // The line number copied from the old camera becomes the video input number, with
                // 0 mapped to 1.
                var vcsCameraDataObject = CreateVcsCameraDataObject(camDisplayName, streamingGatewayChannelDataObject.LineNumber, ecd, objectBroker);
                ecd.Cameras.Add(vcsCameraDataObject);
                // Camera and channel point at each other, and the camera is already in the
                // encoder's list before Migrate repoints references to it.
                streamingGatewayChannelDataObject.Camera = vcsCameraDataObject;
                vcsCameraDataObject.StreamingGatewayChannel = streamingGatewayChannelDataObject;
                // 1b) migrate camera settings (is where the magic happens)
                Migrate(streamingGatewayCameraDataObject, vcsCameraDataObject, objectBroker);
                Logger.InfoFormat("End Migration of: {0}", camDisplayName);
            }
            Logger.InfoFormat("End creation of Encoder {0}", ecd.DisplayName);
            return ecd;
        }
        private static VcsCameraDataObject CreateVcsCameraDataObject(string displayName, int runningNumber, VcsEncoderDeviceDataObject encoder, ObjectBroker broker)
        {
            VcsCameraDataObject vcd = new VcsCameraDataObject(encoder)
                                          {
                                              VideoInputNumber = runningNumber == 0 ? 1 : runningNumber, // start with 1 instead of 0
                                              DisplayName = displayName
                                          };
            vcd.SetVideoStreamCodec1(65537);
            // With more than one encoder stream the second stream gets the same codec value as the
            // first; otherwise it gets a different fixed value.
            if (encoder.NumEncoderStreams > 1)
            {
                vcd.SetVideoStreamCodec2(65537);
            }
            else
            {
                vcd.SetVideoStreamCodec2(65535);
            }
            // Every new camera receives the first codec settings object the broker holds; the as
            // cast yields null if that first object is not of the expected type.
            var vcsStreamCodecSettingsDataObject = broker[typeof(VcsStreamCodecSettingsDataObject)].GetFirst() as VcsStreamCodecSettingsDataObject;
            vcd.SetVideoStreamCodecSettings(vcsStreamCodecSettingsDataObject);
            return vcd;
        }
        private static void Migrate(Nvr.StreamingGatewayCameraDataObject oldCamera, Obj.Vms.CameraDataObject newCamera, ObjectBroker objectBroker)
        {
            // Scalar settings are copied directly, while references held elsewhere are found
            // through broker filters on the old camera and repointed.
            newCamera.LiveStream = oldCamera.LiveStream;
            Logger.InfoFormat("Migration of LiveStream: {0}", newCamera.LiveStream);
            newCamera.SizeOfAlarmTracks = oldCamera.SizeOfAlarmTracks;
            Logger.InfoFormat("Migration of SizeOfAlarmTracks: {0}", newCamera.SizeOfAlarmTracks);
            // Logical tree nodes whose LinkedObject is the old camera are collected into an array
            // that is both counted for the log and looped over to relink.
            var nodesForOldCamera =
                objectBroker[typeof(Obj.Trees.LogicalTreeNode)]
                   .Filter("LinkedObject", new object[] { oldCamera })
                   .ToArray<Obj.Trees.LogicalTreeNode>();
            Logger.InfoFormat("Migration of {0} Logical Tree Node(s)", nodesForOldCamera.Count());
            foreach (var node in nodesForOldCamera)
            {
                node.LinkedObject = newCamera;
            }
            newCamera.AssignmentState = oldCamera.AssignmentState;
            Logger.InfoFormat("Migration of AssignmentState: {0}", newCamera.AssignmentState);
            // Map hotspots are matched by LinkedObject in the same way as the tree nodes and
            // pointed at the new camera.
            var hotspots = objectBroker[typeof(Obj.Maps.HotspotDataItem)].Filter("LinkedObject", new object[] { oldCamera }).ToArray<Obj.Maps.HotspotDataItem>();
            Logger.InfoFormat("Migration of {0} Hot Spot Data Item(s)", hotspots.Count());
            foreach (var hotspotDataItem in hotspots)
            {
                hotspotDataItem.LinkedObject = newCamera;
            }
            newCamera.IsDomeCamera = oldCamera.IsDomeCamera;
            newCamera.DomePort = oldCamera.DomePort;
            newCamera.DomeProtocol = oldCamera.DomeProtocol;
            newCamera.DomeAddress = oldCamera.DomeAddress;
            // MIGRATE ALL THE COLLECTIONS with children. If you later on remove the old camera object from the collection, its children will be deleted too
            foreach (var predefPos in oldCamera.PredefinedPositions) { newCamera.PredefinedPositions.Add(predefPos); }
            foreach (var auxCmd in oldCamera.AuxCommands) { newCamera.AuxCommands.Add(auxCmd); }
            foreach (var serialPort in oldCamera.SerialPorts) { newCamera.SerialPorts.Add(serialPort); }
            // we clear the collections explicitely so that these have no reference to the old camera and to not cause any trouble when the old camera gets deleted
            oldCamera.PredefinedPositions.Clear();
            oldCamera.AuxCommands.Clear();
            oldCamera.SerialPorts.Clear();
            Logger.InfoFormat("Migration of Dome Settings: IsDomeCamera={0}/DomePort={1}/DomeProtocol={2}/DomeAddress={3}/PredefPos.Cnt={4}/AuxCmds.Cnt={5}/SerialPorts.Cnt={6}",
                newCamera.IsDomeCamera, newCamera.DomePort, newCamera.DomeProtocol, newCamera.DomeAddress, newCamera.PredefinedPositions.Count, newCamera.AuxCommands.Count, newCamera.SerialPorts.Count);
            // display of local video signal on joystick monitor. We simply apply the new camera to all existing joystick monitors.
            // i.e. we do here a kind of manual migration
            // We expect just one monitor here...
            var joystickMonitors = objectBroker[typeof(Obj.Core.AnalogMonitorDataObject)].Filter("Camera", new object[] { oldCamera }).ToArray<Obj.Core.AnalogMonitorDataObject>();
            Logger.InfoFormat("Migration of {0} AnalogMonitorDataObject(s)", joystickMonitors.Count());
            foreach (Obj.Core.AnalogMonitorDataObject analogMonitorDataObject in joystickMonitors)
            {
                analogMonitorDataObject.Camera = newCamera;
            }
            // With this change (new BVIP and VSG cameras) we want to close Y08.1 and still want to support existing configs.
            // In general we're responsible for updating the references to the old camera.

            // In general we want to migrate most of the referrers to the new camera. It's an ugly hack, but let's go on this way.

            // Let's start with the monitor startup camera settings
            // We expect at most one instance here...
            var decoderChannels = objectBroker[typeof(Obj.Vms.DecoderChannelDataObject)].Filter("StartupCamera", new object[] { oldCamera.DataObjectId }).ToArray<Obj.Vms.DecoderChannelDataObject>();
            Logger.InfoFormat("Migration of {0} DecoderChannelDataObject(s) / StartupCamera", decoderChannels.Count());
            foreach (Obj.Vms.DecoderChannelDataObject decoderChannel in decoderChannels)
            {
                decoderChannel.StartupCamera = newCamera.DataObjectId;
            }
            // The same id-based search is repeated for each of the four startup camera fields,
            // since a decoder channel can reference the old camera in any of them.
            decoderChannels = objectBroker[typeof(Obj.Vms.DecoderChannelDataObject)].Filter("StartupCamera2", new object[] { oldCamera.DataObjectId }).ToArray<Obj.Vms.DecoderChannelDataObject>();
            Logger.InfoFormat("Migration of {0} DecoderChannelDataObject(s) / StartupCamera2", decoderChannels.Count());
            foreach (Obj.Vms.DecoderChannelDataObject decoderChannel in decoderChannels)
            {
                decoderChannel.StartupCamera2 = newCamera.DataObjectId;
            }
            decoderChannels = objectBroker[typeof(Obj.Vms.DecoderChannelDataObject)].Filter("StartupCamera3", new object[] { oldCamera.DataObjectId }).ToArray<Obj.Vms.DecoderChannelDataObject>();
            Logger.InfoFormat("Migration of {0} DecoderChannelDataObject(s) / StartupCamera3", decoderChannels.Count());
            foreach (Obj.Vms.DecoderChannelDataObject decoderChannel in decoderChannels)
            {
                decoderChannel.StartupCamera3 = newCamera.DataObjectId;
            }
            decoderChannels = objectBroker[typeof(Obj.Vms.DecoderChannelDataObject)].Filter("StartupCamera4", new object[] { oldCamera.DataObjectId }).ToArray<Obj.Vms.DecoderChannelDataObject>();
            Logger.InfoFormat("Migration of {0} DecoderChannelDataObject(s) / StartupCamera4", decoderChannels.Count());
            foreach (Obj.Vms.DecoderChannelDataObject decoderChannel in decoderChannels)
            {
                decoderChannel.StartupCamera4 = newCamera.DataObjectId;
            }

            // migrate sequences to use the new camera
            var sequenceStepActionsDataItems = objectBroker[typeof(Obj.Sequence.SequenceStepActionsDataItem)]
                .Filter("VideoDevice", new object[] { oldCamera })
                .ToArray<Obj.Sequence.SequenceStepActionsDataItem>();
            Logger.InfoFormat("Migration of {0} SequenceStepActionsDataItem(s)", sequenceStepActionsDataItems.Count());
            foreach (var sequenceStepActionsDataItem in sequenceStepActionsDataItems) { sequenceStepActionsDataItem.VideoDevice = newCamera; }
            // migrate allegiant monitors
            var allegiantMonitorDataObjects = objectBroker[typeof(Obj.Allegiant.AllegiantMonitorDataObject)]
                .Filter("AllegiantAssignedEncoder", new object[] { oldCamera })
                .ToArray<Obj.Allegiant.AllegiantMonitorDataObject>();
            Logger.InfoFormat("Migration of {0} AllegiantMonitorDataObject(s)", allegiantMonitorDataObjects.Count());
            foreach (var allegiantMonitorDataObject in allegiantMonitorDataObjects) { allegiantMonitorDataObject.AllegiantAssignedEncoder = newCamera; }
            // migrate events and alarms
            var alarmCameraItems = objectBroker[typeof(Obj.EventsAndAlarms.AlarmCameraItem)].Filter("Camera", new object[] { oldCamera }).ToArray<Obj.EventsAndAlarms.AlarmCameraItem>();
            Logger.InfoFormat("Migration of {0} AlarmCameraItem(s)", alarmCameraItems.Count());
            foreach (Obj.EventsAndAlarms.AlarmCameraItem alarmCameraItem in alarmCameraItems)
            {
                alarmCameraItem.Camera = newCamera;
            }
            // Directives
            var directiveObjects = objectBroker[typeof(Obj.UserManagement.DirectiveObject)].Filter("Target", new object[] { oldCamera }).ToArray<Obj.UserManagement.DirectiveObject>();
            Logger.InfoFormat("Migration of {0} Directive Object(s)", directiveObjects.Count());
            foreach (Obj.UserManagement.DirectiveObject directiveObject in directiveObjects)
            {
                directiveObject.Target = newCamera;
            }
        }
        /// <summary>
        /// Assemble VSG Encoder structures from the StreamingGatewayDataObject's (Im)AssembleEncoders based on the specified
        /// predicate.
        /// </summary>
        /// <param name="streamingGatewayDo">StreamingGatewayDataObject to be used for assembling</param>
        /// <param name="predicate">Predicate to be used for determining the assembled encoders</param>
        /// <returns>Encoder/Camera-Structures, partly with channel</returns>
        private static IEnumerable<VsgEncoderStructure> AssembleEncoders(Nvr.StreamingGatewayDataObject streamingGatewayDo, System.Func<Nvr.StreamingGatewayCameraDataObject, bool> predicate)
        {
            // One structure per distinct key; cameras with the same URL and live connect mode land
            // in the same structure, e.g. two cameras at one URL with the same mode form one
            // encoder, while the same URL with two modes forms two.
            var dict = new Dictionary<VsgCameraKey, VsgEncoderStructure>();
            foreach (var vsgCam in streamingGatewayDo.UnmanagedCameras.Where(predicate))
            {
                VsgEncoderStructure vsgEncoderStructure;
                // get/create encoder tuple
                var key = Key(vsgCam);
                // A structure is created only when its first camera arrives, so every structure
                // returned holds at least one camera.
                if (!dict.TryGetValue(key, out vsgEncoderStructure))
                {
                    vsgEncoderStructure = new VsgEncoderStructure(key);
                    dict[key] = vsgEncoderStructure;
                }
                // add camera to encoder tuple
                vsgEncoderStructure.Add(vsgCam);
            }
            // Values is a view of the dictionary, not a copy; the caller's ToList takes the
            // snapshot.
            return dict.Values;
        }
        /// <summary>
        /// Constructs a VsgCameraKey from the VSG Camera
        /// </summary>
        /// <param name="vsgCam"></param>
        /// <returns></returns>
        private static VsgCameraKey Key(Nvr.StreamingGatewayCameraDataObject vsgCam)
        {
            // URL and live connect mode alone decide grouping; all other camera settings are
            // ignored for the key.
            return VsgCameraKey.CreateFrom(vsgCam.Url, vsgCam.LiveConnectMode);
        }
        /// <summary>
        /// This is the VSG-to-VCS temporary bag that we assemble out of the (Im)97 VSG and use for migrating into the BVIP VCS
        /// </summary>
        private sealed class VsgEncoderStructure
        {
            /// <summary>
            /// The grouping key, kept so LiveConnectMode can be read from it without looking at any
            /// camera.
            /// </summary>
            private VsgCameraKey CamKey { get; set; }
            /// <summary>
            /// Maps each old camera to its new channel; entries start as null in Add and are filled
            /// by Assign during CreateFrom.
            /// </summary>
            private readonly Dictionary<Nvr.StreamingGatewayCameraDataObject, Nvr.StreamingGatewayChannelDataObject> encoderCameras = new Dictionary<Nvr.StreamingGatewayCameraDataObject, Nvr.StreamingGatewayChannelDataObject>();
            internal VsgEncoderStructure(VsgCameraKey key)
            {
                CamKey = key;
            }
            internal void Add(Nvr.StreamingGatewayCameraDataObject vsgCam)
            {
                // Adding a camera that is already present resets its channel to null rather than
                // adding a second entry.
                encoderCameras[vsgCam] = null;
            }
            internal void Assign(Nvr.StreamingGatewayCameraDataObject vsgCam, Nvr.StreamingGatewayChannelDataObject vsgChannel)
            {
                // Overwrites the null placeholder from Add; a camera not added before is inserted
                // as a new entry.
                encoderCameras[vsgCam] = vsgChannel;
            }
            internal IEnumerable<KeyValuePair<Nvr.StreamingGatewayCameraDataObject, Nvr.StreamingGatewayChannelDataObject>> CamerasAndChannels
            {
                get
                {
                    // Returns a list copy of the pairs, so the caller can remove cameras from the
                    // gateway and broker while iterating without touching this dictionary's
                    // enumerator.
                    return encoderCameras.ToList();
                }
            }
            internal IEnumerable<Nvr.StreamingGatewayCameraDataObject> Cameras
            {
                get
                {
                    // Copies the keys so callers may modify the dictionary, as CreateFrom does
                    // through Assign, while looping over the result.
                    return new List<Nvr.StreamingGatewayCameraDataObject>(encoderCameras.Keys);
                }
            }

            internal IEnumerable<Nvr.StreamingGatewayChannelDataObject> Channels
            {
                get
                {
                    // Includes null entries for cameras that have not been assigned a channel yet.
                    return new List<Nvr.StreamingGatewayChannelDataObject>(encoderCameras.Values);
                }
            }

            /// <summary>
            /// Using the LiveConnectMode from the Key
            /// </summary>
            internal Nvr.LiveConnectModeEnum LiveConnectMode
            {
                // Every camera in the structure shares this mode, because the mode is part of the
                // key used to group them.
                get { return CamKey.LiveConnectMode; }
            }

            internal string Password
            {
                get
                {
                    // First throws on an empty dictionary, but structures built by
                    // AssembleEncoders always hold at least one camera.
                    return encoderCameras.Keys.First().Credentials.Password; // note: avoid encrypted password field by using Credentials-Accessor
                }
            }
            internal string IpAddress
            {
                get
                {
                    // The encoder's address and display name both come from this first camera's
                    // network address.
                    return encoderCameras.Keys.First().NetworkAddress;
                }
            }
        }
        /// <summary>
        /// Comparable (hashcode/equals) to capture LiveConnectMode/URL which are constituents of the new Encoder mapping
        /// </summary>
        private sealed class VsgCameraKey
        {
            /// <summary>
            /// Together with liveConnectMode this is the whole identity of the key; a null url is
            /// allowed and compares equal to another null url.
            /// </summary>
            readonly string url;
            readonly Nvr.LiveConnectModeEnum liveConnectMode;
            internal static VsgCameraKey CreateFrom(string url, Nvr.LiveConnectModeEnum liveConnectMode)
            {
                return new VsgCameraKey(url, liveConnectMode);
            }
            private VsgCameraKey(string url, Nvr.LiveConnectModeEnum liveConnectMode)
            {
                this.url = url;
                this.liveConnectMode = liveConnectMode;
            }
            public Nvr.LiveConnectModeEnum LiveConnectMode
            {
                get { return liveConnectMode; }
            }

            public override bool Equals(object obj)
            {
                // The == on the next line goes through object.Equals, which answers for null
                // before calling back here, so there is no recursion.
                var vck = obj as VsgCameraKey;
                if (vck == null)
                {
                    return false;
                }
                // String equality on the URL is ordinal and case-sensitive, so URLs differing only
                // in case produce separate encoders.
                return this.url == vck.url && this.liveConnectMode == vck.liveConnectMode;
            }
            public override int GetHashCode()
            {
                // A null url contributes 0, so keys with no URL hash by mode alone; equal keys
                // always yield equal hashes as Dictionary requires.
                return (url == null ? 0 : url.GetHashCode()) ^ liveConnectMode.GetHashCode();
            }
            public static bool operator ==(VsgCameraKey d1, VsgCameraKey d2)
            {
                // object.Equals returns true for two nulls and false for one null before calling
                // the Equals override.
                return object.Equals(d1, d2);
            }
            public static bool operator !=(VsgCameraKey d1, VsgCameraKey d2)
            {
                return !(d1 == d2);
            }
        }
    }
}
