/*
 * Installs and migrates the video management data package in the object repository, and creates
 * camera and decoder permissions for user groups. Install and the version 23 upgrade step share
 * one helper that adds the malfunction relay and its trigger events only when no relay exists.
 * Upgrade applies only the data change for the major version it is given. The decoder pane steps
 * for versions 24 and 27 first gather the logical numbers in use, then hand out the lowest free
 * one, so new numbers avoid existing ones.
 */
namespace ObjectRepository.Packages.Vms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using log4net;
    using UserManagement;
    using MalfunctionRelay;
    using Packages.Devices;
    using Packages.EventsAndAlarms;
    using Packages.MonitorLayout;
    using Packages.RecordingSettings;
    using Packages.UserManagement;
    using Packages.Video;
    using TypeSystem;
    using ApplicationPermissionsDataObject = Packages.UserManagement.ApplicationPermissionsDataObject;

    // DO NOT DELETE OR CHANGE ANNOTATIONS
    [DataPackage(MajorVersion = 27, MinorVersion = 1)]
    public sealed class VmsPackage : IDataPackage, IAuthorizationCreator
    {
        /// <summary>
        /// Shared across the class. It logs the live stream change in the version 21 step and a
        /// null broker in MigrateAuxCommands.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(VmsPackage));

        /// <summary>
        /// Private, so outside code can't create the package with new.
        /// </summary>
        private VmsPackage() { }

        /// <summary>
        /// Installs the package.
        /// </summary>
        /// <param name="broker">The <see cref="ObjectBroker"/>.</param>
        public void Install(ObjectBroker broker)
        {
            CreateMalfunctionRelayAndDefaultTriggerEvents(broker);
        }

        /// <summary>
        /// Upgrades this instance.
        /// </summary>
        /// <param name="helper">The <see cref="MigrationHelper"/>.</param>
        /// <param name="majorVersion">Major version which has to be upgraded.</param>
        /// <returns>
        /// Flag whether this assembly was from this instance (true) or not (false).
        /// </returns>
        public bool Upgrade(MigrationHelper helper, int majorVersion)
        {
            // Each case migrates data for one major version and returns true. A version with no
            // case falls through to false.
            switch (majorVersion)
            {
                case 21: //2.8
                    foreach (CameraDataObject camera in helper.Broker[typeof(CameraDataObject)])
                    {
                        // A camera on Stream2 with fewer than two stream settings is moved to
                        // Stream1. Example: Stream2 with NumberOfVideoStreamsSettings 1 is
                        // changed, while Stream2 with 2 is kept.
                        if (camera.LiveStream == LiveStreamEnum.Stream2 && camera.NumberOfVideoStreamsSettings < 2)
                        {
                            Logger.InfoFormat("camera {0}: change live stream from {1} to 1", camera.DisplayName, camera.LiveStream);
                            camera.LiveStream = LiveStreamEnum.Stream1;
                        }
                    }
                    return true;
                case 22: //3.0
                    foreach (EncoderDeviceDataObject encoder in helper.Broker[typeof(EncoderDeviceDataObject)])
                    {
                        // Maps each encoder's numeric DeviceType to a platform. Codes not listed
                        // become Other, so every encoder ends up with a platform value.
                        switch (encoder.DeviceType)
                        {
                            case 55:
                            case 56:
                            case 57:
                            case 59:
                            case 61:
                            case 62:
                            case 86:
                            case 92:
                            case 110:
                                encoder.EncoderPlatform = EncoderPlatformEnum.Cpp4Hd720P30;
                                break;
                            case 87:
                            case 90:
                                encoder.EncoderPlatform = EncoderPlatformEnum.Cpp4Hd720P60;
                                break;
                            case 53:
                            case 71:
                            case 72:
                            case 79:
                            case 80:
                            case 88:
                            case 89:
                            case 93:
                            case 102:
                            case 105:
                            case 106:
                            case 109:
                                encoder.EncoderPlatform = EncoderPlatformEnum.Cpp4Hd1080P30;
                                break;
                            case 77:
                                encoder.EncoderPlatform = EncoderPlatformEnum.Cpp4Hd1080P30Dome;
                                break;
                            case 54:
                            case 94:
                            case 103:
                                encoder.EncoderPlatform = EncoderPlatformEnum.Cpp4MpP12;
                                break;
                            case 82:
                                encoder.EncoderPlatform = EncoderPlatformEnum.Cpp4Sd4CifDome;
                                break;
                            default:
                                encoder.EncoderPlatform = EncoderPlatformEnum.Other;
                                break;
                        }
                    }
                    return true;
                case 23: //3.5
                    // Running this after Install adds nothing, because the helper returns early
                    // once a relay exists.
                    CreateMalfunctionRelayAndDefaultTriggerEvents(helper.Broker);
                    return true;
                case 24: //5.0
                    // All channels' numbers are collected in a first pass, so the free-number
                    // search below also avoids numbers of channels not yet processed. Only
                    // LogicalNumber0, 2, 3 and 4 are gathered.
                    HashSet<int> logicalNumbers = new HashSet<int>();
                    List<DecoderChannelDataObject> channels = helper.Broker[typeof(DecoderChannelDataObject)].OfType<DecoderChannelDataObject>().ToList();
                    foreach (var channel in channels)
                    {
                        logicalNumbers.UnionWith(new[] { channel.LogicalNumber0, channel.LogicalNumber2, channel.LogicalNumber3, channel.LogicalNumber4 });
                    }
                    foreach (var channel in channels)
                    {
                        // Every channel gets the full-size layout and pane 0, built from
                        // LogicalNumber0 and StartupCamera, whether or not it is a quad device.
                        var singleLayout = new DecoderLayoutDataObject((int)DecoderLayoutCode.FullSizeView, true);
                        channel.SupportedLayouts.Add(singleLayout);
                        channel.Panes.Add(new DecoderPaneDataObject(0, channel.LogicalNumber0, channel.StartupCamera));
                        bool paneNumbersAreSet = false;

                        if (channel.IsQuadViewDevice)
                        {
                            // A positive LogicalNumber2 is taken as proof that the quad panes were
                            // configured. In that case quad becomes the initial layout, and panes
                            // 1 to 3 take LogicalNumber2 to 4 with startup cameras 2 to 4.
                            bool isProperlyConfigured = channel.LogicalNumber2 > 0;
                            var quadLayout = new DecoderLayoutDataObject((int)DecoderLayoutCode.Quad, true);
                            channel.SupportedLayouts.Add(quadLayout);
                            if (isProperlyConfigured)
                            {
                                channel.InitialLayout = quadLayout;
                                channel.Panes.Add(new DecoderPaneDataObject(1, channel.LogicalNumber2, channel.StartupCamera2));
                                channel.Panes.Add(new DecoderPaneDataObject(2, channel.LogicalNumber3, channel.StartupCamera3));
                                channel.Panes.Add(new DecoderPaneDataObject(3, channel.LogicalNumber4, channel.StartupCamera4));
                                paneNumbersAreSet = true;
                            }
                            else //used on a device which was not able to downgrade, in this case supportedLayouts is not set
                            {
                                // Otherwise panes 1 to 3 get the lowest unused numbers from 1 to
                                // 999 and Guid.Empty as camera. Each pick is added to the set so
                                // the next pane can't reuse it. Example: with {1, 2, 3, 7} in use,
                                // the panes get 4, 5 and 6. If all 999 numbers are taken,
                                // FirstOrDefault yields 0.
                                for (int i = 1; i < 4; i++)
                                {
                                    int nextFreeNumber = Enumerable.Range(1, 999).FirstOrDefault(num => !logicalNumbers.Contains(num));
                                    logicalNumbers.Add(nextFreeNumber);
                                    channel.Panes.Add(new DecoderPaneDataObject(i, nextFreeNumber, Guid.Empty));
                                }
                            }
                        }
                        // An unconfigured quad device keeps the quad entry in SupportedLayouts,
                        // but its initial layout falls back to full size.
                        if (!paneNumbersAreSet)
                        {
                            channel.InitialLayout = singleLayout;
                        }
                    }

                    return true;
                case 25: //9.0
                    foreach (CameraDataObject camera in helper.Broker[typeof(CameraDataObject)])
                    {
                        // Both limits are overwritten for every camera, whatever their earlier
                        // values.
                        camera.MaxAuxCommands = 57;
                        camera.MaxPredefinedPositions = 99;
                    }
                    return true;
                case 26: //10.0
                    foreach (EncoderDeviceDataObject encoder in helper.Broker[typeof(EncoderDeviceDataObject)])
                    {
                        // Encoders on platforms ordered below Cpp73 in the enum are capped at two
                        // streams. Example: 4 becomes 2, while 1 or 2 stay unchanged; platforms
                        // from Cpp73 up keep any count.
                        if (encoder.Platform < DevicePlatformEnum.Cpp73 && encoder.NumEncoderStreams > 2)
                        {
                            encoder.NumEncoderStreams = 2;
                        }
                    }
                    return true;
                case 27: //11.0
                    UpgradeV27(helper.Broker);
                    return true;
            }
            return false;

        }

        /// <summary>
        /// Gives every decoder pane whose LogicalNumber is 0 the lowest number from 1 to 9999 that
        /// no pane on any channel uses. Each pick joins the set at once, so panes with 0 get
        /// distinct values. Example: with {0, 1, 2, 5} in use, two such panes get 3 and then 4. If
        /// all 9999 numbers are used, the pick is 0 again.
        /// </summary>
        internal static void UpgradeV27(ObjectBroker broker)
        {
            HashSet<int> logicalNumbers = new HashSet<int>();
            List<DecoderChannelDataObject> decoderChannels = broker[typeof(DecoderChannelDataObject)].OfType<DecoderChannelDataObject>().ToList();

            logicalNumbers.UnionWith(decoderChannels.SelectMany(c => c.Panes.Select(p => p.LogicalNumber)).ToList());

            foreach (var decoderChannel in decoderChannels)
            {
                var paneWithSkippedLogicalNumber = decoderChannel.Panes.Where(p => p.LogicalNumber == 0);
                foreach (var pane in paneWithSkippedLogicalNumber)
                {
                    int nextFreeNumber = Enumerable.Range(1, 9999).FirstOrDefault(i => !logicalNumbers.Contains(i));
                    logicalNumbers.Add(nextFreeNumber);
                    pane.LogicalNumber = nextFreeNumber;
                }
            }
        }

        /// <summary>
        /// When no relay exists yet, this adds one and then creates a default trigger event for
        /// each event type present. If a relay already exists it does nothing, so repeated calls
        /// add neither a second relay nor more trigger events.
        /// </summary>
        private static void CreateMalfunctionRelayAndDefaultTriggerEvents(IObjectBroker broker)
        {
            if (!broker[typeof(MalfunctionRelayDataObject)].Exists())
            {
                var relay = new MalfunctionRelayDataObject();
                broker.Add(relay);
                foreach (EventTypeDataObject eventType in broker[typeof(EventTypeDataObject)])
                {
                    EventAndAlarmPackage.CreateDefaultMalfunctionRelayTriggerEvent(broker, eventType);
                }
            }
        }

        /// <summary>
        /// This method sets Profils with not applicable AuxCommands to an empty list
        /// </summary>
        /// <param name="broker">Broker to access persistent Object Repository.</param>
        /// <returns>
        /// Flag whether the migration was performed.
        /// </returns>
        public static bool MigrateAuxCommands(IObjectBroker broker)
        {
            // A null broker is logged and reported as false instead of throwing. Every non-null
            // call returns true, even when no camera changed.
            if (broker == null)
            {
                Logger.Error("The ObjectBroker is null.");
                return false;
            }

            string[] domeProtocols = { "Ixdalin-AutoDome Easy", "Ixdalin-AutoDome Bilinx", "MIC440" };

            foreach (CameraDataObject c in broker[typeof(CameraDataObject)])
            {
                // Commands are cleared for a dome camera whose protocol is not one of the three
                // listed names, matched exactly and case-sensitively, and for any camera without a
                // dome protocol. Example: a non-dome camera with HasDomeProtocol false loses its
                // commands; a dome camera with a dome protocol on a listed name keeps them.
                if ((c.IsDomeCamera && (!domeProtocols.Contains(c.DomeProtocol))) || (!c.HasDomeProtocol))
                {
                    c.AuxCommands.Clear();
                }
            }

            return true;
        }

        /// <summary>
        /// Creates database Authorizations for given UserGroup depending on the specified type and adds it as new database Permission.
        /// </summary>
        /// <param name="broker">The object broker.</param>
        /// <param name="newObject">The new creatabale object of type CameraDataObject or ApplicationPermissionsDataObject - other
        /// types will be ignored.</param>
        /// <param name="userGroup">The UserGroup to which the depending database Authorizations will be added as database Permission.</param>
        public void CreateAuthorization(ObjectBroker broker, DataObject newObject, UserGroupBaseDataObject userGroup)
        {
            // Camera case: a camera that implements IRestrictedLiveCamera and lacks live audio and
            // reference image support gets an explicit directive turning those two rights off.
            // This applies only when the group is still on its initial default camera permission.
            if (newObject is CameraDataObject)
            {
                var cameraWithRestriction = newObject as IRestrictedLiveCamera;
                if (cameraWithRestriction != null
                    && !cameraWithRestriction.SupportsLiveAudioReferenceImage
                    && userGroup.DefaultCameraPermission.EqualsInitialDefault())
                {
                    CameraDataDirectiveObject camPermission = new CameraDataDirectiveObject(true);
                    camPermission.Target = newObject;
                    camPermission.LiveAudio = false;
                    camPermission.ReferenceImage = false;
                    // Live groups additionally lose playback and playback audio in both camera
                    // branches.
                    if (userGroup is UserGroupLiveDataObject)
                    {
                        camPermission.Playback = false;
                        camPermission.PlaybackAudio = false;
                    }
                    userGroup.CameraPermissions.Add(camPermission);
                }
                else if (userGroup is UserGroupLiveDataObject
                         || !userGroup.DefaultCameraPermission.EqualsInitialDefault())
                {
                    // Otherwise an explicit directive is added only for live groups or for groups
                    // whose default was changed. A non-live group on the initial default gets no
                    // directive for this camera.
                    CameraDataDirectiveObject camPermission = new CameraDataDirectiveObject(true);
                    camPermission.Target = newObject;
                    if (userGroup is UserGroupLiveDataObject)
                    {
                        camPermission.Playback = false;
                        camPermission.PlaybackAudio = false;
                    }
                    userGroup.CameraPermissions.Add(camPermission);
                }
            }

            // GetType() equality matches UserGroupAdminDataObject itself and not its subclasses,
            // so derived group types get no decoder authorization here.
            if (newObject is DecoderChannelDataObject && userGroup.GetType() == typeof(UserGroupAdminDataObject))
            {
                userGroup.AddAuthorization((DecoderChannelDataObject)newObject);
            }

            if (newObject is UserGroupBaseDataObject && userGroup.GetType() == typeof(UserGroupAdminDataObject))
            {
                // When the new object is a user group and the group passed in is an admin group,
                // that admin group is authorized for every decoder channel already in the broker.
                foreach (DecoderChannelDataObject channel in broker[typeof(DecoderChannelDataObject)])
                {
                    userGroup.AddAuthorization(channel);
                }
            }
        }

        /// <summary>
        /// Reintegrate a major version number from a any other api version into a migration branch.
        /// </summary>
        /// <param name="helper">access to system dictionary and broker</param>
        /// <param name="newMajorVersion">The new major version number.</param>
        /// <param name="sourceBranch">The source branch identified by the latest major version in this branch.</param>
        /// <param name="resultingVersion">The new resulting supported branch.</param>
        /// <returns>
        /// null if reintegration is not possible because software is not affected
        /// true if reintegration operation was successful and database can be used
        /// false if reintegration operation failed. Database has to be invalidated.
        /// </returns>
        public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion)
        {
            // The inputs are ignored: every call sets resultingVersion to -1 and returns false.
            resultingVersion = -1;
            return false;
        }
    }
    // DO NOT DELETE OR CHANGE ANNOTATIONS
}
