/*
 * Converts ONVIF cameras that streaming gateways hold as unmanaged cameras into ONVIF encoder
 * devices during a major-version upgrade. Gateways are queued with Add, and UpgradeNewMajorVersion
 * then walks each one in turn. AssembleEncoders groups a gateway's ONVIF cameras by URL and live
 * connect mode into VsgEncoderStructure instances. CreateFrom builds one encoder per group, with a
 * new channel and ONVIF camera for each old camera, and Migrate moves settings and re-points
 * references that other broker objects hold. Last, each old camera is removed from its gateway and
 * the broker, and its logical number passes to the camera that replaces it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using log4net;

using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.Packages.Maps;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.Sequence;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Packages.Onvif
{
    internal class UpgradeVsgOnvifDataObjects
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(UpgradeVsgOnvifDataObjects));
        /// <summary>
        /// Serves every broker lookup in Migrate and every camera removal in
        /// UpgradeNewMajorVersion.
        /// </summary>
        private readonly ObjectBroker objectBroker;
        /// <summary>
        /// Filled only through Add and read by UpgradeNewMajorVersion, which processes the gateways
        /// in the order they were added.
        /// </summary>
        private readonly List<StreamingGatewayDataObject> streamingGatewayDataObjects = new List<StreamingGatewayDataObject>();

        /// <summary>
        /// Groups the old cameras that will become one encoder and maps each to the channel that
        /// replaces it. A camera maps to null from Add until CreateFrom calls Assign.
        /// </summary>
        private sealed class VsgEncoderStructure
        {
            /// <summary>
            /// Holds the URL and live connect mode shared by every camera in the group; only
            /// LiveConnectMode is read back from it.
            /// </summary>
            private VsgCameraKey CamKey { get; set; }
            private readonly Dictionary<StreamingGatewayCameraDataObject, StreamingGatewayChannelDataObject> encoderCameras =
                new Dictionary<StreamingGatewayCameraDataObject, StreamingGatewayChannelDataObject>();

            internal VsgEncoderStructure(VsgCameraKey key)
            {
                CamKey = key;
            }

            internal void Add(StreamingGatewayCameraDataObject vsgCam)
            {
                // Uses indexer assignment rather than Dictionary.Add, so adding the same camera
                // twice keeps one entry instead of throwing.
                encoderCameras[vsgCam] = null;
            }

            internal void Assign(StreamingGatewayCameraDataObject vsgCam, StreamingGatewayChannelDataObject vsgChannel)
            {
                encoderCameras[vsgCam] = vsgChannel;
            }

            /// <summary>
            /// Each of these three properties returns a copy, so a caller iterating one is
            /// unaffected by later Assign calls on the dictionary.
            /// </summary>
            internal IEnumerable<KeyValuePair<StreamingGatewayCameraDataObject, StreamingGatewayChannelDataObject>> CamerasAndChannels => encoderCameras.ToList();

            internal IEnumerable<StreamingGatewayCameraDataObject> Cameras => new List<StreamingGatewayCameraDataObject>(encoderCameras.Keys);

            internal IEnumerable<StreamingGatewayChannelDataObject> Channels => new List<StreamingGatewayChannelDataObject>(encoderCameras.Values);

		    internal LiveConnectModeEnum LiveConnectMode => CamKey.LiveConnectMode;

            /// <summary>
            /// First() throws on an empty group, but AssembleEncoders creates a structure only
            /// together with its first camera, so every structure reaching CreateFrom has at least
            /// one.
            /// </summary>
            internal string IpAddress => encoderCameras.Keys.First().NetworkAddress;
            
        }

        /// <summary>
        /// Value key for grouping cameras into encoders. Two cameras with the same URL and live
        /// connect mode fall into one group, while the same URL with a different mode gives a
        /// separate group and so a separate encoder.
        /// </summary>
        private sealed class VsgCameraKey
        {
            internal static VsgCameraKey CreateFrom(string url, LiveConnectModeEnum liveConnectMode)
            {
                return new VsgCameraKey(url, liveConnectMode);
            }
            private VsgCameraKey(string url, LiveConnectModeEnum liveConnectMode)
            {
                this.url = url;
                this.liveConnectMode = liveConnectMode;
            }

            public LiveConnectModeEnum LiveConnectMode
            {
                get
                {
                    return liveConnectMode;
                }
            }

            /// <summary>
            /// Equals and GetHashCode both use URL and live connect mode, so equal keys built from
            /// separate instances hash alike, as the dictionary lookup in AssembleEncoders needs.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (!(obj is VsgCameraKey key))
                {
                    return false;
                }

                return (url == key.url) && (liveConnectMode == key.liveConnectMode);
            }

            public override int GetHashCode()
            {
                // unchecked lets the multiplication wrap instead of throwing in a checked build. A
                // null URL hashes as 0, and the factor 397 spreads the URL hash before the mode is
                // mixed in with XOR.
                unchecked
                {
                    return ((url?.GetHashCode() ?? 0) * 397) ^ liveConnectMode.GetHashCode();
                }
            }

            public static bool operator==(VsgCameraKey d1, VsgCameraKey d2)
            {
                // The static object.Equals returns true for two nulls and false when only one side
                // is null; otherwise it calls the Equals override, so == never recurses into
                // itself.
                return Equals(d1, d2);
            }

            public static bool operator!=(VsgCameraKey d1, VsgCameraKey d2)
            {
                return !(d1 == d2);
            }

            private readonly string url;
            private readonly LiveConnectModeEnum liveConnectMode;
        }

        internal UpgradeVsgOnvifDataObjects(ObjectBroker objectBroker)
        {
            this.objectBroker = objectBroker;
        }

        /// <summary>
        /// Only queues the gateway; nothing changes until UpgradeNewMajorVersion runs over all
        /// queued gateways.
        /// </summary>
        internal void Add(StreamingGatewayDataObject streamingGatewayDo)
        {
            streamingGatewayDataObjects.Add(streamingGatewayDo);
        }

        internal void UpgradeNewMajorVersion(int newMajorVersion)
        {
            // newMajorVersion is used only in the log output; the migration steps below do not
            // depend on it.
            Stopwatch watch = new Stopwatch();
            watch.Start();
            Logger.InfoFormat("Begin Migration of {0} Streaming Gateways for ONVIF Encoders (newMajorVersion={1})", streamingGatewayDataObjects.Count, newMajorVersion);

            foreach (var streamingGatewayDo in streamingGatewayDataObjects)
            {
                // A gateway whose NumberOfLines is zero or negative is given 32 before its cameras
                // are migrated.
                if (streamingGatewayDo.NumberOfLines <= 0)
                {
                    streamingGatewayDo.NumberOfLines = 32;
                }

                Logger.InfoFormat("Begin Migration of Streaming Gateway '{0}' (NumberOfLines={1})", streamingGatewayDo, streamingGatewayDo.NumberOfLines);

                // Only unmanaged cameras whose IsOnvifCamera is true are grouped; any other
                // unmanaged cameras stay on the gateway untouched.
                var encodersToMigrate = AssembleEncoders(streamingGatewayDo, c => c.IsOnvifCamera).ToList(); // dummy ToList() to complete the enumerated list!

                Logger.InfoFormat("Begin Creation/Migration of {0} Encoder(s)", encodersToMigrate.Count());
                foreach (var encoderStructure in encodersToMigrate)
                {
                    // CreateFrom must run before the loop below. It replaces each camera's null
                    // channel through Assign, so reading vsgChannel.Camera any earlier would
                    // dereference null.
                    var targetEncoderDo = CreateFrom(encoderStructure, objectBroker);
                    streamingGatewayDo.AddEncoder(targetEncoderDo);

                    Logger.InfoFormat("Added Encoder '{0}' with {1} channels", targetEncoderDo.DisplayName, encoderStructure.Channels.Count());

                    foreach (var keyValues in encoderStructure.CamerasAndChannels)
                    {
                        StreamingGatewayCameraDataObject camera = keyValues.Key;
                        StreamingGatewayChannelDataObject vsgChannel = keyValues.Value;
                        // Number and DisplayName are read before the camera is removed, so the
                        // logical number can be handed on to the new ONVIF camera that
                        // vsgChannel.Camera points at.
                        int logicalNu = camera.Number;
                        string displayName = camera.DisplayName;
                        // The old camera is detached first from the gateway and then from the
                        // broker. By this point Migrate has already moved its references and dome
                        // collections to the new camera.
                        streamingGatewayDo.RemoveUnmanagedCamera(camera);
                        objectBroker.Remove(camera);
                        vsgChannel.Camera.SetNewLogicalNumber(logicalNu);
                        Logger.InfoFormat("Removed old StreamingGatewayCameraDataObject '{0}' and reused LogicalNumber: {1}", displayName, logicalNu);
                    }
                }
            }

            watch.Stop();
            Logger.InfoFormat("End Migration of {0} Streaming Gateways ({1} ms)", streamingGatewayDataObjects.Count, watch.ElapsedMilliseconds);
        }

        private static EncoderDeviceDataObject CreateFrom(VsgEncoderStructure encoderStructure, ObjectBroker objectBroker)
        {
            List<StreamingGatewayCameraDataObject> cameras = encoderStructure.Cameras.ToList(); // Clone (dummy ToList() to complete the enumerated list and allow to clear the items of the gateway list!)

            Logger.InfoFormat("Begin creation of LiveConnectMode='{0}'-Encoder '{1}' with {2} camera(s)", encoderStructure.LiveConnectMode, encoderStructure.IpAddress, cameras.Count);
		    // The encoder takes its address and display name from the group's shared camera
		    // address, and its credentials from the first camera the structure yields. Credentials
		    // on the other cameras in the group are not read.
		    var encoderDo = new OnvifEncoderDataObject
		    {
			    ProgId = "GCA.ONVIF.DeviceProxy",
			    NetworkAddress = encoderStructure.IpAddress,
			    DisplayName = encoderStructure.IpAddress,
			    UserName = encoderStructure.Cameras.First().Credentials.UserName,
			    Password = encoderStructure.Cameras.First().Credentials.Password
        };

            // The loop runs over the copy held in cameras, so the Assign call inside it can
            // rewrite the structure's dictionary values while iterating.
            foreach (var vsgCam in cameras)
            {
                StreamingGatewayChannelDataObject vsgChannel = new StreamingGatewayChannelDataObject();
                encoderStructure.Assign(vsgCam, vsgChannel);

                string oldName = vsgCam.DisplayName;
                string oldUrl = vsgCam.Url;

                Logger.InfoFormat("Start Migration of old camera: {0}", oldName);

                Logger.InfoFormat("Migration of General Settings");
                // Channel fields come straight from the old camera, so the channel keeps its URL,
                // gateway line, streaming protocol and recording setup.
                vsgChannel.Name = oldName;
                vsgChannel.Url = oldUrl;
                vsgChannel.GatewayLineNumber = vsgCam.GatewayLineNumber;
                vsgChannel.LiveConnectMode = vsgCam.LiveConnectMode;
                vsgChannel.LineNumber = vsgCam.LineNumber;
                vsgChannel.StreamingProtocol = vsgCam.StreamingProtocol;

                Logger.InfoFormat("Migration of Recording Settings");
                vsgChannel.IsBufferedRecording = vsgCam.IsBufferedRecording;
                vsgChannel.MinStorageTime = vsgCam.MinStorageTime;
                vsgChannel.MaxStorageTime = vsgCam.MaxStorageTime;
                vsgChannel.ScheduledRecordingSet = vsgCam.ScheduledRecordingSet;

                // The new camera's VideoInputNumber is the old camera's LineNumber, which was
                // copied onto the channel just above.
                var serverOnvifCameraDo = CreateOnvifCameraDataObject(oldName, vsgChannel.LineNumber);

                encoderDo.Cameras.Add(serverOnvifCameraDo);

                // Channel and camera point at each other; the upgrade loop later follows
                // vsgChannel.Camera to set the logical number.
                vsgChannel.Camera = serverOnvifCameraDo;
                serverOnvifCameraDo.StreamingGatewayChannel = vsgChannel;

                // An empty or null LiveProfile on the old camera leaves the new camera's own
                // LiveProfile unchanged.
                if (!string.IsNullOrEmpty(vsgCam.LiveProfile))
                {
                    serverOnvifCameraDo.LiveProfile = vsgCam.LiveProfile;
                }

                Migrate(vsgCam, serverOnvifCameraDo, objectBroker);

                Logger.InfoFormat("End Migration of: {0}", oldName);
            }
            Logger.InfoFormat("End creation of Encoder {0}", encoderDo.DisplayName);
            return encoderDo;
        }

        private static OnvifCameraDataObject CreateOnvifCameraDataObject(string displayName, int runningNumber)
        {
            var onvifCameraDo = new OnvifCameraDataObject
            {
                VideoInputNumber = runningNumber,
                DisplayName = displayName
			};

            return onvifCameraDo;
        }

        /// <summary>
        /// Migrates the state of the specified old camera into the specified new camera.
        /// </summary>
        /// <param name="oldCamera">The old VSG camera to migrate state from.</param>
        /// <param name="newCamera">The new server camera to migrate state to.</param>
        private static void Migrate(StreamingGatewayCameraDataObject oldCamera, CameraDataObject newCamera, ObjectBroker objectBroker)
        {
            // Scalar settings are copied first; the rest of the method re-points objects in the
            // broker that referenced the old camera.
            newCamera.LiveStream = oldCamera.LiveStream;
            Logger.InfoFormat("Migration of LiveStream: {0}", newCamera.LiveStream);

            newCamera.SizeOfAlarmTracks = oldCamera.SizeOfAlarmTracks;
            Logger.InfoFormat("Migration of SizeOfAlarmTracks: {0}", newCamera.SizeOfAlarmTracks);

            newCamera.AudioDevice = oldCamera.AudioDevice;
            Logger.InfoFormat("Migration of AudioDevice: {0}", newCamera.AudioDevice);

            // ToArray fixes the matches before the loop assigns LinkedObject, the same property
            // the filter tested. The same pattern repeats for each referencing type below.
            var logicalNodes = objectBroker[typeof(LogicalTreeNode)].Filter("LinkedObject", oldCamera).ToArray<LogicalTreeNode>();
            Logger.InfoFormat("Migration of {0} Logical Tree Node(s)", logicalNodes.Count());
            foreach (var logicalTreeDo in logicalNodes)
            {
                logicalTreeDo.LinkedObject = newCamera;
            }            

            newCamera.AssignmentState = oldCamera.AssignmentState;
            Logger.InfoFormat("Migration of AssignmentState: {0}", newCamera.AssignmentState);

            var hotSpotDataItems = objectBroker[typeof(HotspotDataItem)].Filter("LinkedObject", oldCamera).ToArray<HotspotDataItem>();
            Logger.InfoFormat("Migration of {0} Hot Spot Data Item(s)", hotSpotDataItems.Count());
            foreach (var hotSpotDataItem in hotSpotDataItems)
            {
                hotSpotDataItem.LinkedObject = newCamera;
            }

            newCamera.IsDomeCamera = oldCamera.IsDomeCamera;
            newCamera.DomePort = oldCamera.DomePort;
            newCamera.DomeProtocol = oldCamera.DomeProtocol;
            newCamera.DomeAddress = oldCamera.DomeAddress;
            // Dome items are added to the new camera's collections and only then cleared from the
            // old ones, so each item ends up held by the new camera alone; clearing first would
            // lose them.
            foreach (PredefinedPositionDataObject predPos in oldCamera.PredefinedPositions)
            {
                newCamera.PredefinedPositions.Add(predPos);
            }

            foreach (AuxCommandDataObject auxCmd in oldCamera.AuxCommands)
            {
                newCamera.AuxCommands.Add(auxCmd);
            }

            foreach (SerialPortDataObject serPort in oldCamera.SerialPorts)
            {
                newCamera.SerialPorts.Add(serPort);
            }

            oldCamera.PredefinedPositions.Clear();
            oldCamera.AuxCommands.Clear();
            oldCamera.SerialPorts.Clear();

            Logger.InfoFormat("Migration of Dome Settings: IsDomeCamera={0}/DomePort={1}/DomeProtocol={2}/DomeAddress={3}/PredefPos.Cnt={4}/AuxCmds.Cnt={5}/SerialPorts.Cnt={6}", 
                newCamera.IsDomeCamera, newCamera.DomePort, newCamera.DomeProtocol, newCamera.DomeAddress, 
                newCamera.PredefinedPositions.Count, newCamera.AuxCommands.Count, newCamera.SerialPorts.Count);


            var analogMonitors = objectBroker[typeof(AnalogMonitorDataObject)].Filter("Camera", oldCamera).ToArray<AnalogMonitorDataObject>();
            Logger.InfoFormat("Migration of {0} AnalogMonitorDataObject(s)", analogMonitors.Count());
            foreach (AnalogMonitorDataObject analogMonitor in analogMonitors)
            {
                analogMonitor.Camera = newCamera;
            }

            // Decoder channels store startup cameras by DataObjectId rather than by object
            // reference. They are matched on the old id and given the new one, once for each of
            // the four startup slots.
            var decoderChannelsForStartup = objectBroker[typeof(DecoderChannelDataObject)].Filter("StartupCamera", oldCamera.DataObjectId).ToArray<DecoderChannelDataObject>();
            Logger.InfoFormat("Migration of {0} DecoderChannelDataObject(s) / StartupCamera", decoderChannelsForStartup.Count());
            foreach (DecoderChannelDataObject decoderChannelForStartup in decoderChannelsForStartup)
            {
                decoderChannelForStartup.StartupCamera = newCamera.DataObjectId;
            }            
            
            decoderChannelsForStartup = objectBroker[typeof(DecoderChannelDataObject)].Filter("StartupCamera2", oldCamera.DataObjectId).ToArray<DecoderChannelDataObject>();
            Logger.InfoFormat("Migration of {0} DecoderChannelDataObject(s) / StartupCamera2", decoderChannelsForStartup.Count());
            foreach (DecoderChannelDataObject decoderChannelForStartup in decoderChannelsForStartup)
            {
                decoderChannelForStartup.StartupCamera2 = newCamera.DataObjectId;
            }

            decoderChannelsForStartup = objectBroker[typeof(DecoderChannelDataObject)].Filter("StartupCamera3", oldCamera.DataObjectId).ToArray<DecoderChannelDataObject>();
            Logger.InfoFormat("Migration of {0} DecoderChannelDataObject(s) / StartupCamera3", decoderChannelsForStartup.Count());
            foreach (DecoderChannelDataObject decoderChannelForStartup in decoderChannelsForStartup)
            {
                decoderChannelForStartup.StartupCamera3 = newCamera.DataObjectId;
            }

            decoderChannelsForStartup = objectBroker[typeof(DecoderChannelDataObject)].Filter("StartupCamera4", oldCamera.DataObjectId).ToArray<DecoderChannelDataObject>();
            Logger.InfoFormat("Migration of {0} DecoderChannelDataObject(s) / StartupCamera4", decoderChannelsForStartup.Count());
            foreach (DecoderChannelDataObject decoderChannelForStartup in decoderChannelsForStartup)
            {
                decoderChannelForStartup.StartupCamera4 = newCamera.DataObjectId;
            }

            var seqActions = objectBroker[typeof(SequenceStepActionsDataItem)].Filter("VideoDevice", oldCamera).ToArray<SequenceStepActionsDataItem>();
            Logger.InfoFormat("Migration of {0} SequenceStepActionsDataItem(s)", seqActions.Count());
            foreach (SequenceStepActionsDataItem seqAction in seqActions)
            {
                seqAction.VideoDevice = newCamera;
            }

            // Allegiant monitors hold the camera in AllegiantAssignedEncoder, so that property is
            // the filter key here instead of Camera.
            var monitorObjects = objectBroker[typeof(AllegiantMonitorDataObject)].Filter("AllegiantAssignedEncoder", oldCamera).ToArray<AllegiantMonitorDataObject>();
            Logger.InfoFormat("Migration of {0} AllegiantMonitorDataObject(s)", monitorObjects.Count());
            foreach (AllegiantMonitorDataObject monitorObject in monitorObjects)
            {
                monitorObject.AllegiantAssignedEncoder = newCamera;
            }

            var alarmCams = objectBroker[typeof(AlarmCameraItem)].Filter("Camera", oldCamera).ToArray<AlarmCameraItem>();
            Logger.InfoFormat("Migration of {0} AlarmCameraItem(s)", alarmCams.Count());
            foreach (var alarmCam in alarmCams)
            {
                alarmCam.Camera = newCamera;
            }

            // Directives reference the camera through Target and get the same treatment as the
            // other referencing objects above.
            var directives = objectBroker[typeof(DirectiveObject)].Filter("Target", oldCamera).ToArray<DirectiveObject>();
            Logger.InfoFormat("Migration of {0} Directive Object(s)", directives.Count());
            foreach (var directive in directives)
            {
                directive.Target = newCamera;
            }
        }

        /*
         * Help method that puts StreamingGatewayCameraDataObject instances from
         * the specified STREAMING GATEWAY data object into groups based on their URL and live connect mode (= encoder).
         */
        static IEnumerable<VsgEncoderStructure> AssembleEncoders(StreamingGatewayDataObject streamingGatewayDo, Func<StreamingGatewayCameraDataObject, bool> predicate)
        {
            // Create a collection of encoder structures for a given VSG encoder
            Dictionary<VsgCameraKey, VsgEncoderStructure> vsgEnDic = new Dictionary<VsgCameraKey, VsgEncoderStructure>();

            // Where is lazy, but the foreach below consumes it fully, so the dictionary is
            // complete before this method returns.
            var enCameras = streamingGatewayDo.UnmanagedCameras.Where(predicate);

            // Place all cameras for the given VSG in the encoder structure for a given VSG encoder
            // based on a key made of the URL and live connect mode of the given camera
            foreach (StreamingGatewayCameraDataObject vsgCam in enCameras)
            {
                VsgEncoderStructure encoderStructure;
                var key = Key(vsgCam);
                // The lookup relies on VsgCameraKey's value equality, because every camera gets a
                // freshly built key; with reference equality each camera would get an encoder of
                // its own.
                if (!vsgEnDic.TryGetValue(key, out encoderStructure))
                {
                    // add a VSG encoder structure for a given key
                    encoderStructure = new VsgEncoderStructure(key);
                    vsgEnDic[key] = encoderStructure;
                }
                encoderStructure.Add(vsgCam);
            }

            // The live Values collection of the local dictionary is returned; its enumeration
            // order decides the order in which encoders are created, and no sorting is applied.
            return vsgEnDic.Values;
        }

        private static VsgCameraKey Key(StreamingGatewayCameraDataObject vsgCam)
        {
            // Builds the grouping key from the two fields that define an encoder: the camera URL
            // and its live connect mode.
            return VsgCameraKey.CreateFrom(vsgCam.Url, vsgCam.LiveConnectMode);
        }

    }
}
