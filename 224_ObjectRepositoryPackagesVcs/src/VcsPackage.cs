/*
 * Defines the repository data package for this device family, which depends on the system
 * settings, NVR and VMS packages and reports version 28.2. Install seeds a fresh repository with
 * one codec settings object and one streaming gateway settings object. Upgrade is called with a
 * single target major version and runs only that version's migration against objects it fetches
 * from the broker by type, changing them in place or adding and removing them. It returns true for
 * versions 4 through 28 and false for any other. The private helpers each serve one step: codec
 * renumbering for 14, encoder input creation for 8, and the device type to platform table for 24.
 */
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.SystemSettings;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Types;
using ObjectRepository.TypeSystem;
using System.Collections.Generic;
using log4net;

namespace ObjectRepository.Packages.Vcs
{
    /// <summary>
    /// MajorVersion 28 matches the highest version that Upgrade handles; the listed package types
    /// are this package's dependencies.
    /// </summary>
    [DataPackage(new[] { typeof(SystemSettingsPackage), typeof(NvrPackage), typeof(VmsPackage) }, MajorVersion = 28, MinorVersion = 2)]
    public class VcsPackage : IDataPackage
    {
        // Shared by the version 26 step, which logs encoders that could not be given a gateway
        // encoder id; the platform table has its own logger.
        private static readonly ILog Logger = LogManager.GetLogger(typeof(VcsPackage));

        // The codec flags set here are the same defaults the version 9 step uses when it has to
        // create this object. NotifyVsg7Upgrade is false, the same value the version 26 step
        // writes when no streaming gateway exists.
        public void Install(ObjectBroker broker)
        {
            VcsStreamCodecSettingsDataObject item = new VcsStreamCodecSettingsDataObject
            {
                CabacH264Main = true,
                DeblockingH264Main = true
            };
            broker.Add(item);

            VcsStreamingGatewaySettings vsgSettings = new VcsStreamingGatewaySettings
            {
                NotifyVsg7Upgrade = false
            };
            broker.Add(vsgSettings);
        }

        // Each call handles exactly one target version, with no fall-through between branches, and
        // returns false for any version not listed, such as 3 or 29. Later steps rely on broker
        // state left by earlier ones; for example, the version 10 step reads the codec settings
        // object that version 9 guarantees.
        public bool Upgrade(MigrationHelper helper, int newMajorVersion)
        {
            // Version 4 turns motion on for every camera; version 6 below repeats the same
            // assignment.
            if (newMajorVersion == 4)
            {
                foreach (VcsCameraDataObject camera in helper.Broker[typeof(VcsCameraDataObject)])
                {
                    camera.MotionEnabled = true;
                }
                return true;
            }
            if (newMajorVersion == 5)
            {
                // Existing decoder channels are removed first so that each decoder ends up with
                // exactly the one channel built in the loop below.
                helper.Broker.Remove(helper.Broker[typeof(VcsDecoderChannelDataObject)].GetEnumerator());
                // These member codes name old DecoderDeviceDataObject members whose stored values
                // are read by object id through helper.GetMemberValue. The bool members are read
                // with the Integer data type and then unboxed as bool.
                var displayOsdCameraNameInLiveModeTypeCode = TypeManager.CreateMemberCode(typeof(DecoderDeviceDataObject), "DisplayOsdCameraNameInLiveMode", typeof(bool));
                var displayOsdCameraNrInLiveModeTypeCode = TypeManager.CreateMemberCode(typeof(DecoderDeviceDataObject), "DisplayOsdCameraNrInLiveMode", typeof(bool));
                var displayOsdOnBottomTypeCode = TypeManager.CreateMemberCode(typeof(DecoderDeviceDataObject), "DisplayOsdOnBottom", typeof(bool));
                var isQuadViewDeviceTypeCode = TypeManager.CreateMemberCode(typeof(DecoderDeviceDataObject), "IsQuadViewDevice", typeof(bool));
                var logicalNumber0TypeCode = TypeManager.CreateMemberCode(typeof(DecoderDeviceDataObject), "LogicalNumber0", typeof(int));
                var logicalNumber1TypeCode = TypeManager.CreateMemberCode(typeof(DecoderDeviceDataObject), "LogicalNumber1", typeof(int));
                var logicalNumber2TypeCode = TypeManager.CreateMemberCode(typeof(DecoderDeviceDataObject), "LogicalNumber2", typeof(int));
                var logicalNumber3TypeCode = TypeManager.CreateMemberCode(typeof(DecoderDeviceDataObject), "LogicalNumber3", typeof(int));
                var logicalNumber4TypeCode = TypeManager.CreateMemberCode(typeof(DecoderDeviceDataObject), "LogicalNumber4", typeof(int));
                var startupCameraTypeCode = TypeManager.CreateMemberCode(typeof(DecoderDeviceDataObject), "StartupCamera", typeof(System.Guid));
                var startupCamera2TypeCode = TypeManager.CreateMemberCode(typeof(DecoderDeviceDataObject), "StartupCamera2", typeof(System.Guid));
                var startupCamera3TypeCode = TypeManager.CreateMemberCode(typeof(DecoderDeviceDataObject), "StartupCamera3", typeof(System.Guid));
                var startupCamera4TypeCode = TypeManager.CreateMemberCode(typeof(DecoderDeviceDataObject), "StartupCamera4", typeof(System.Guid));
                // Each decoder gets a new channel with monitor number 1, parented to it, and the
                // decoder's display name and stored OSD, quad view, logical number and startup
                // camera values are copied onto that channel.
                foreach (VcsDecoderDeviceDataObject decoder in helper.Broker[typeof(VcsDecoderDeviceDataObject)])
                {
                    var decoderId = DataObject.GetObjectId(decoder);
                    var monitor = new VcsDecoderChannelDataObject { MonitorNumber = 1, Parent = decoder };
                    decoder.DecoderChannels.Add(monitor);
                    monitor.DisplayName = decoder.DisplayName;
                    monitor.DisplayOsdCameraNameInLiveMode = (bool)helper.GetMemberValue(decoderId, displayOsdCameraNameInLiveModeTypeCode, ValueDataType.Integer);
                    monitor.DisplayOsdCameraNrInLiveMode = (bool)helper.GetMemberValue(decoderId, displayOsdCameraNrInLiveModeTypeCode, ValueDataType.Integer);
                    monitor.DisplayOsdOnBottom = (bool)helper.GetMemberValue(decoderId, displayOsdOnBottomTypeCode, ValueDataType.Integer);
                    monitor.IsQuadViewDevice = (bool)helper.GetMemberValue(decoderId, isQuadViewDeviceTypeCode, ValueDataType.Integer);
                    monitor.LogicalNumber0 = (int)helper.GetMemberValue(decoderId, logicalNumber0TypeCode, ValueDataType.Integer);
                    monitor.LogicalNumber1 = (int)helper.GetMemberValue(decoderId, logicalNumber1TypeCode, ValueDataType.Integer);
                    monitor.LogicalNumber2 = (int)helper.GetMemberValue(decoderId, logicalNumber2TypeCode, ValueDataType.Integer);
                    monitor.LogicalNumber3 = (int)helper.GetMemberValue(decoderId, logicalNumber3TypeCode, ValueDataType.Integer);
                    monitor.LogicalNumber4 = (int)helper.GetMemberValue(decoderId, logicalNumber4TypeCode, ValueDataType.Integer);
                    monitor.StartupCamera = (System.Guid)helper.GetMemberValue(decoderId, startupCameraTypeCode, ValueDataType.Guid);
                    monitor.StartupCamera2 = (System.Guid)helper.GetMemberValue(decoderId, startupCamera2TypeCode, ValueDataType.Guid);
                    monitor.StartupCamera3 = (System.Guid)helper.GetMemberValue(decoderId, startupCamera3TypeCode, ValueDataType.Guid);
                    monitor.StartupCamera4 = (System.Guid)helper.GetMemberValue(decoderId, startupCamera4TypeCode, ValueDataType.Guid);
                    // Every user group that authorized the decoder now authorizes the new channel
                    // in its place, so access that was granted per decoder is kept per channel.
                    foreach (UserGroupDataObject usergroup in helper.Broker[typeof(UserGroupDataObject)])
                    {
                        if (usergroup.AuthorizedObjects.Contains(decoder))
                        {
                            usergroup.AuthorizedObjects.Remove(decoder);
                            usergroup.AuthorizedObjects.Add(monitor);
                        }
                    }
                    // The old Decoder member of each analog monitor is read as a raw ObjectId and
                    // turned into a Guid for comparison with decoder.Id. A match points the
                    // monitor at the new channel. Every analog monitor is scanned once per
                    // decoder, so with 3 decoders and 10 monitors there are 30 reads.
                    var analogMonitorDecoderTypeCode = TypeManager.CreateMemberCode(typeof(AnalogMonitorDataObject), "Decoder", typeof(VcsDecoderDeviceDataObject));
                    foreach (AnalogMonitorDataObject analogMonitor in helper.Broker[typeof(AnalogMonitorDataObject)])
                    {
                        var analogMonitorId = DataObject.GetObjectId(analogMonitor);
                        var decoderIdTmp = new System.Guid(((ObjectId)helper.GetMemberValue(analogMonitorId, analogMonitorDecoderTypeCode, ValueDataType.ObjectId)).Guid);
                        if (decoderIdTmp == decoder.Id)
                        {
                            analogMonitor.DecoderChannel = monitor;
                        }
                    }
                }

                return true;
            }
            // Version 6 sets MotionEnabled on every camera, the same as the version 4 step.
            if (newMajorVersion == 6)
            {
                foreach (VcsCameraDataObject camera in helper.Broker[typeof(VcsCameraDataObject)])
                {
                    camera.MotionEnabled = true;
                }
                return true;
            }
            // Version 7 changes the stored data type of RedundantVcsCameraDataObject.PrimaryCamera
            // to ObjectId.
            if (newMajorVersion == 7)
            {
                helper.MemberTypeChange(typeof(RedundantVcsCameraDataObject), "PrimaryCamera", ValueDataType.ObjectId);
                return true;
            }
            // Version 8 adds inputs by encoder device type: type 6 gets inputs 3 and 4, type 5
            // gets inputs 2, 3 and 4, and every other type is left unchanged.
            if (newMajorVersion == 8)
            {
                foreach (VcsEncoderDeviceDataObject encoder in helper.Broker[typeof(VcsEncoderDeviceDataObject)])
                {
                    if (encoder.DeviceType == 6)
                    {
                        encoder.Inputs.Add(CreateVcsEncoderInputDataObject(3, encoder));
                        encoder.Inputs.Add(CreateVcsEncoderInputDataObject(4, encoder));
                    }
                    else if (encoder.DeviceType == 5)
                    {
                        encoder.Inputs.Add(CreateVcsEncoderInputDataObject(2, encoder));
                        encoder.Inputs.Add(CreateVcsEncoderInputDataObject(3, encoder));
                        encoder.Inputs.Add(CreateVcsEncoderInputDataObject(4, encoder));
                    }
                }
                return true;
            }
            if (newMajorVersion == 9)
            {
                // The as-cast yields null when no codec settings object is found, and that case
                // creates one with the same defaults Install uses.
                var videoStreamCodecSettings = helper.Broker[typeof(VcsStreamCodecSettingsDataObject)].GetFirst() as VcsStreamCodecSettingsDataObject;
                if (videoStreamCodecSettings == null)
                {
                    videoStreamCodecSettings = new VcsStreamCodecSettingsDataObject();
                    videoStreamCodecSettings.CabacH264Main = true;
                    videoStreamCodecSettings.DeblockingH264Main = true;
                    helper.Broker.Add(videoStreamCodecSettings);
                }

                // Cameras on an encoder of device type 21 get stream codecs 4 and 3, and cameras
                // on any other VcsEncoderDeviceDataObject get 1 and 1. Both of these cases link
                // the shared codec settings object. A camera whose Encoder is not that type, or is
                // null, gets 1 and 1 but no settings link.
                foreach (VcsCameraDataObject camera in helper.Broker[typeof(VcsCameraDataObject)])
                {
                    var encoder = camera.Encoder as VcsEncoderDeviceDataObject;
                    if (encoder != null)
                    {
                        if (encoder.DeviceType == 21)
                        {
                            camera.VideoStreamCodec1 = 4;
                            camera.VideoStreamCodec2 = 3;
                        }
                        else
                        {
                            camera.VideoStreamCodec1 = 1;
                            camera.VideoStreamCodec2 = 1;
                        }
                        camera.VideoStreamCodecSettings = videoStreamCodecSettings;
                    }
                    else
                    {
                        camera.VideoStreamCodec1 = 1;
                        camera.VideoStreamCodec2 = 1;
                    }
                }
                return true;
            }
            if (newMajorVersion == 10)
            {
                // Version 10 relies on the codec settings object ensured by version 9. Every
                // recording quality copies the manual frame quality flag into the P-frame flag and
                // takes the CABAC and deblocking flags from that shared object.
                VcsStreamCodecSettingsDataObject videoStreamCodecSettings = helper.Broker[typeof(VcsStreamCodecSettingsDataObject)].GetFirst() as VcsStreamCodecSettingsDataObject;
                foreach (RecordingQualityDataObject recordingQuality in helper.Broker[typeof(RecordingQualityDataObject)])
                {
                    recordingQuality.UseManualPFrameQualitySettings = recordingQuality.UseManualFrameQualitySettings;
                    recordingQuality.H264Cabac = videoStreamCodecSettings.CabacH264Main;
                    recordingQuality.H264Deblocking = videoStreamCodecSettings.DeblockingH264Main;
                }
                return true;
            }
            if (newMajorVersion == 11)
            {
                // Version 11 hands the conversion of VcsCameraDataObject members to bit members to
                // the migration helper.
                helper.MigrateToBitMembers(typeof(VcsCameraDataObject));
                return true;
            }
            if (newMajorVersion == 12)
            {
                // Version 12 overwrites the ProgId, device type 251 and both device type names on
                // every streaming gateway, whatever values they held before.
                foreach (VcsStreamingGatewayDataObject vsg in helper.Broker[typeof(VcsStreamingGatewayDataObject)])
                {
                    vsg.ProgId = "GCA.VIP.DeviceProxy";
                    vsg.DeviceType = 251;
                    vsg.VsdkDeviceTypeName = "dteBSG";
                    vsg.VrmDeviceType = "VRM Proxy";
                }
                return true;
            }
            if (newMajorVersion == 13)
            {
                foreach (VcsStreamingGatewayDataObject vsg in helper.Broker[typeof(VcsStreamingGatewayDataObject)])
                {
                    // Version 13 puts every streaming gateway in cluster 1.
                    vsg.ClusterId = 1;
                }
                return true;
            }
            if (newMajorVersion == 14)
            {
                // Friendly names are set by decoder device type. Type 3 gets one of two names
                // depending on whether it has any audio devices. Types not listed keep their
                // current name.
                foreach (VcsDecoderDeviceDataObject decoder in helper.Broker[typeof(VcsDecoderDeviceDataObject)])
                {
                    if (decoder.DeviceType == 3)
                    {
                        if (decoder.AudioDevices.Count == 0)
                        {
                            decoder.FriendlyName = "VipXD";
                        }
                        else
                        {
                            decoder.FriendlyName = "VipXD Audio";
                        }
                    }
                    else if (decoder.DeviceType == 73)
                    {
                        decoder.FriendlyName = "VIP XDHD";
                    }
                    else if (decoder.DeviceType == 259)
                    {
                        decoder.FriendlyName = "VIP 10";
                    }
                    else if (decoder.DeviceType == 19)
                    {
                        decoder.FriendlyName = "VIPX1600XF Audio";
                    }
                    else if (decoder.DeviceType == 267)
                    {
                        decoder.FriendlyName = "Video Jet 10";
                    }
                    else if (decoder.DeviceType == 265)
                    {
                        decoder.FriendlyName = "Video Jet 1000";
                    }
                    else if (decoder.DeviceType == 60000)
                    {
                        decoder.FriendlyName = "Barco Monitor Wall";
                    }
                }

                foreach (VcsEncoderDeviceDataObject encoder in helper.Broker[typeof(VcsEncoderDeviceDataObject)])
                {
                    // Encoders of the listed device types are flagged as dome cameras. Other
                    // encoders are not touched, so an existing true value is never cleared here.
                    if (encoder.DeviceType == 14 ||
                        encoder.DeviceType == 35 ||
                        encoder.DeviceType == 36 ||
                        encoder.DeviceType == 41 ||
                        encoder.DeviceType == 46 ||
                        encoder.DeviceType == 65 ||
                        encoder.DeviceType == 69 ||
                        encoder.DeviceType == 74 ||
                        encoder.DeviceType == 77 ||
                        encoder.DeviceType == 82)
                    { 
                        encoder.IsDomeCamera = true;
                    }
                }
                
                // Both stream codec values are renumbered through MapCodecV14. A camera on a type
                // 21 encoder that received 4 and 3 in version 9 ends up with 3 and 1, while the 1
                // and 1 given to other cameras becomes 65537 and 65537.
                foreach (VcsCameraDataObject camera in helper.Broker[typeof(VcsCameraDataObject)])
                {
                    camera.VideoStreamCodec1 = MapCodecV14(camera.VideoStreamCodec1);
                    camera.VideoStreamCodec2 = MapCodecV14(camera.VideoStreamCodec2);
                }
                return true;
            }
            if (newMajorVersion == 15)
            {
                foreach (VcsEncoderDeviceDataObject encoder in helper.Broker[typeof(VcsEncoderDeviceDataObject)])
                {
                    // Version 15 gives the listed device types reduced dual recording capability
                    // and type 85 full capability. Any other type keeps its current value.
                    switch (encoder.DeviceType)
                    {
                        case 53:
                        case 54:
                        case 71:
                        case 72:
                        case 77:
                        case 79:
                        case 80:
                        case 82:
                        case 86:
                        case 87:
                        case 88:
                        case 89:
                        case 90:
                            encoder.DualRecordingCapability = DualRecordingCapabilityEnum.ReducedCapabilities;
                            break;
                        case 85:
                            encoder.DualRecordingCapability = DualRecordingCapabilityEnum.FullCapabilities;
                            break;
                    }
                }
                return true;
            }
            if (newMajorVersion == 16)
            {
                foreach (VcsEncoderDeviceDataObject encoder in helper.Broker[typeof(VcsEncoderDeviceDataObject)])
                {
                    // Version 16 adds device types 38 and 39 to the reduced dual recording
                    // capability group.
                    switch (encoder.DeviceType)
                    {
                        case 38:
                        case 39:
                            encoder.DualRecordingCapability = DualRecordingCapabilityEnum.ReducedCapabilities;
                            break;
                    }
                }
                return true;
            }
            if (newMajorVersion == 17)
            {
                // Version 17 hands the step to UpgradeVsgVcsDataObjects. Every
                // StreamingGatewayDataObject in the broker is registered with it before
                // UpgradeNewMajorVersion runs with 17.
                var upgradeHelper = new UpgradeVsgVcsDataObjects(helper.Broker);

                foreach (StreamingGatewayDataObject vsg in helper.Broker[typeof(StreamingGatewayDataObject)])
                {
                    upgradeHelper.Add(vsg);
                }

                upgradeHelper.UpgradeNewMajorVersion(newMajorVersion);
                return true;
            }
            if (newMajorVersion == 18)
            {
                foreach (VcsEncoderDeviceDataObject encoder in helper.Broker[typeof(VcsEncoderDeviceDataObject)])
                {
                    // Version 18 gives device type 15 full dual recording capability.
                    switch (encoder.DeviceType)
                    {
                        case 15:
                            encoder.DualRecordingCapability = DualRecordingCapabilityEnum.FullCapabilities;
                            break;
                    }
                }
                return true;
            }
            if (newMajorVersion == 19)
            {
                foreach (VcsEncoderDeviceDataObject encoder in helper.Broker[typeof(VcsEncoderDeviceDataObject)])
                {
                    // Version 19 gives device types 1, 13, 14 and 17 full dual recording
                    // capability.
                    switch (encoder.DeviceType)
                    {
                        case 1:
                        case 13:
                        case 14:
                        case 17:
                            encoder.DualRecordingCapability = DualRecordingCapabilityEnum.FullCapabilities;
                            break;
                    }
                }
                return true;
            }
            if (newMajorVersion == 20)
            {
                // The loop variable holds decoders. Only decoders with HasAudio and device type 3,
                // 19 or 108 are marked as supporting a volume setting.
                foreach (VcsDecoderDeviceDataObject encoder in helper.Broker[typeof(VcsDecoderDeviceDataObject)])
                {
                    if (encoder.HasAudio)
                    {
                        switch (encoder.DeviceType)
                        {
                            case 3:
                            case 19:
                            case 108:
                                encoder.SupportsVolumeSetting = true;
                                break;
                        }
                    }
                }
                return true;
            }
            if (newMajorVersion == 21)
            {
                foreach (VcsEncoderDeviceDataObject obj in helper.Broker[typeof(VcsEncoderDeviceDataObject)])
                {
                    // Version 21 sets device panoramic mode for the listed encoder device types.
                    // Other types keep their mode.
                    switch (obj.DeviceType)
                    {
                        case 133:
                        case 134:
                        case 139:
                        case 141:
                        case 142:
                            obj.PanoramicMode = Ixdalin.Cctv.DeviceApi.PanoramicMode.DevicePanoramic;
                            break;
                    }
                }
                return true;
            }
            if (newMajorVersion == 22)
            {
                foreach (VcsEncoderDeviceDataObject obj in helper.Broker[typeof(VcsEncoderDeviceDataObject)])
                {
                    // Version 22 collapses any panoramic mode other than NoPanoramic to
                    // DevicePanoramic. Encoders with NoPanoramic keep it.
                    if (obj.PanoramicMode != Ixdalin.Cctv.DeviceApi.PanoramicMode.NoPanoramic)
                    {
                        obj.PanoramicMode = Ixdalin.Cctv.DeviceApi.PanoramicMode.DevicePanoramic;
                    }
                }
                return true;
            }
            if (newMajorVersion == 23)
            {
                foreach (VcsDecoderDeviceDataObject obj in helper.Broker[typeof(VcsDecoderDeviceDataObject)])
                {
                    // A null or empty friendly name is skipped before the lower-cased substring
                    // test, so the match ignores case and may fall anywhere in the name.
                    if (!string.IsNullOrEmpty(obj.FriendlyName))
                    {
                        if (obj.FriendlyName.ToLower().Contains("barco"))
                        {
                            obj.IsBarcoMonitorWall = true;
                        }
                    }
                }
                return true;
            }
            if (newMajorVersion == 24)
            {
                foreach (VcsEncoderDeviceDataObject obj in helper.Broker[typeof(VcsEncoderDeviceDataObject)])
                {
                    // Version 24 derives each encoder's platform from its device type. Unknown
                    // types are logged and get Cpp3, as DeviceTypeToPlatformMap.Get does.
                    obj.Platform = DeviceTypeToPlatformMap.Get(obj.DeviceType);
                }
                return true;
            }
            if (newMajorVersion == 25)
            {
                foreach (VcsDecoderDeviceDataObject obj in helper.Broker[typeof(VcsDecoderDeviceDataObject)])
                {
                    // Version 25 marks the listed decoder types as supporting only RCPP. The list
                    // shares all but type 73 with the types named in version 14 and adds type 108.
                    switch (obj.DeviceType)
                    {
                        case 3:
                        case 19:
                        case 108:
                        case 259:
                        case 265:
                        case 267:
                        case 60000:
                            obj.OnlySupportsRcpp = true;
                            break;
                    }
                }
                return true;
            }
            if (newMajorVersion == 26)
            {
                // The gateway settings object is created with its default values when the as-cast
                // finds none. Otherwise the existing object is updated.
                var vsgSettings = helper.Broker[typeof(VcsStreamingGatewaySettings)].GetFirst() as VcsStreamingGatewaySettings;
                if (vsgSettings == null)
                {
                    vsgSettings = new VcsStreamingGatewaySettings();
                    helper.Broker.Add(vsgSettings);
                }

                var vsgs = helper.Broker[typeof(VcsStreamingGatewayDataObject)];
                // The upgrade notification is on exactly when at least one streaming gateway
                // exists. With none it is off, the same as Install.
                if (vsgs.Count > 0)
                {
                    vsgSettings.NotifyVsg7Upgrade = true;
                }
                else
                {
                    vsgSettings.NotifyVsg7Upgrade = false;
                }

                // Within each gateway, encoders are numbered from 1 in enumeration order up to
                // NumberOfLines. Numbering restarts at 1 for every gateway. With NumberOfLines 2
                // and three encoders, the first two get ids 1 and 2, and the third is logged and
                // keeps its VsgEncoderId.
                foreach (VcsStreamingGatewayDataObject vsg in vsgs)
                {
                    int encoderIndex = 1;
                    foreach (var encoder in vsg.Encoders)
                    {
                        if (encoderIndex <= vsg.NumberOfLines)
                        {
                            encoder.VsgEncoderId = encoderIndex++;
                        }
                        else
                        {
                            Logger.ErrorFormat("Migration to VSG 7 has failed for the device {0}/{1} due to insufficient available encoder lines.",
                                               encoder.DisplayName, encoder.NetworkAddress);
                        }
                    }
                }
                return true;
            }
            if (newMajorVersion == 27)
            {
                // Version 27 sets 10 predefined positions on every camera of an encoder whose
                // panoramic mode is anything but NoPanoramic. Cameras on other encoders are left
                // as they are.
                int defaultMaxPredPositions = 10;
                foreach (VcsEncoderDeviceDataObject obj in helper.Broker[typeof(VcsEncoderDeviceDataObject)])
                {
                    if (obj.PanoramicMode != Ixdalin.Cctv.DeviceApi.PanoramicMode.NoPanoramic)
                    {
                        foreach (var camera in obj.Cameras)
                        {
                            camera.MaxPredefinedPositions = defaultMaxPredPositions;
                        }
                    }
                }
                return true;
            }
            if (newMajorVersion == 28)
            {
                foreach (VcsEncoderDeviceDataObject obj in helper.Broker[typeof(VcsEncoderDeviceDataObject)])
                {
                    // The comparison uses the enum's underlying ordering, so platforms declared
                    // after Cpp11 lose coder-specific profile support and have their authenticated
                    // capabilities reset to Unknown.
                    if (obj.Platform > DevicePlatformEnum.Cpp11)
                    {
                        obj.SupportsCoderSpecificProfiles = false;
                        obj.AuthenticatedDeviceCapabilities = VcsAuthenticatedDeviceCapabilities.Unknown;
                    }
                }

                // Version 28 removes every codec resolution object from the broker.
                foreach (CodecResolutionDataObject obj in helper.Broker[typeof(CodecResolutionDataObject)])
                {
                    helper.Broker.Remove(obj);
                }
                return true;
            }
            // Any version not handled above is reported as not handled.
            return false;
        }

        // Maps a pre-version-14 codec number to its new value for the version 14 step. Values 2
        // and 3 both map to 1. Value 0, value 9 and any value not listed fall to 65535. For
        // example, 4 becomes 3 and 15 becomes 65536.
        private static int MapCodecV14(int codecOld)
        {
            switch (codecOld)
            {
                case 0:
                    return 65535;
                case 1:
                    return 65537;
                case 2:
                    return 1;
                case 3:
                    return 1;
                case 4:
                    return 3;
                case 5:
                    return 65539;
                case 6:
                    return 4;
                case 7:
                    return 5;
                case 8:
                    return 6;
                case 10:
                    return 0;
                case 11:
                    return 11;
                case 12:
                    return 8;
                case 13:
                    return 7;
                case 14:
                    return 9;
                case 15:
                    return 65536;
                default:
                    return 65535;
            }
        }

        // Builds an input numbered inputNumber whose display name combines the number with the
        // encoder's network address, so input 3 on address A is named "Input 3 (A)". The input is
        // returned unattached, and the caller adds it to encoder.Inputs.
        private static VcsEncoderInputDataObject CreateVcsEncoderInputDataObject(int inputNumber, VcsEncoderDeviceDataObject encoder)
        {
            VcsEncoderInputDataObject input = new VcsEncoderInputDataObject();
            input.InputNumber = inputNumber;
            input.DisplayName = string.Format("Input {0} ({1})", inputNumber, encoder.NetworkAddress);
            return input;
        }

        // Branch reintegration is not handled by this package. It always returns false and sets
        // the out parameter to -1, since an out parameter must be assigned before return.
        public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion)
        {
            resultingVersion = -1;
            return false;
        }


        // Static lookup from encoder device type to platform, used by the version 24 step.
        private class DeviceTypeToPlatformMap
        {
            /// <summary>
            /// Separate from the package logger and used only for the fallback warning in Get.
            /// </summary>
            private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(DeviceTypeToPlatformMap));

            /// <summary>
            /// The key is checked first so that an unknown type never throws. Type 21 returns Cpp5,
            /// while type 4, which has no entry, logs a warning and returns Cpp3.
            /// </summary>
            internal static DevicePlatformEnum Get(int deviceType)
            {
                if (map.ContainsKey(deviceType))
                {
                    return map[deviceType];
                }
                else
                {
                    logger.Warn($"No platform specified for device type {deviceType}! Returning fallback Cpp3");
                    return DevicePlatformEnum.Cpp3;
                }
            }

            /// <summary>
            /// Built once in the static initializer. The collection initializer adds each entry in
            /// turn, so a repeated key would throw when the type initializes. Gaps in the keys,
            /// such as 4, 11 and 12, fall back to Cpp3 through Get.
            /// </summary>
            private static IDictionary<int, DevicePlatformEnum> map =
                new Dictionary<int, DevicePlatformEnum>()
                {
                    { 1, DevicePlatformEnum.Cpp3 },
                    { 2, DevicePlatformEnum.Cpp3 },
                    { 3, DevicePlatformEnum.Cpp3 },
                    { 5, DevicePlatformEnum.Cpp3 },
                    { 6, DevicePlatformEnum.Cpp3 },
                    { 7, DevicePlatformEnum.Cpp3 },
                    { 8, DevicePlatformEnum.Cpp3 },
                    { 9, DevicePlatformEnum.Cpp3 },
                    { 10, DevicePlatformEnum.Cpp3 },
                    { 13, DevicePlatformEnum.Cpp3 },
                    { 14, DevicePlatformEnum.Cpp3 },
                    { 15, DevicePlatformEnum.Cpp3 },
                    { 16, DevicePlatformEnum.Cpp3 },
                    { 17, DevicePlatformEnum.Cpp3 },
                    { 19, DevicePlatformEnum.Cpp3 },
                    { 21, DevicePlatformEnum.Cpp5 },
                    { 22, DevicePlatformEnum.Cpp3 },
                    { 23, DevicePlatformEnum.Cpp3 },
                    { 25, DevicePlatformEnum.Cpp3 },
                    { 26, DevicePlatformEnum.Cpp3 },
                    { 27, DevicePlatformEnum.Cpp3 },
                    { 28, DevicePlatformEnum.Cpp3 },
                    { 30, DevicePlatformEnum.Cpp3 },
                    { 31, DevicePlatformEnum.Cpp3 },
                    { 32, DevicePlatformEnum.Cpp3 },
                    { 33, DevicePlatformEnum.Cpp3 },
                    { 35, DevicePlatformEnum.Cpp3 },
                    { 36, DevicePlatformEnum.Cpp3 },
                    { 37, DevicePlatformEnum.Cpp3 },
                    { 38, DevicePlatformEnum.Cpp5 },
                    { 39, DevicePlatformEnum.Cpp5 },
                    { 40, DevicePlatformEnum.Cpp3 },
                    { 41, DevicePlatformEnum.Cpp3 },
                    { 42, DevicePlatformEnum.Cpp3 },
                    { 43, DevicePlatformEnum.Cpp3 },
                    { 44, DevicePlatformEnum.Cpp3 },
                    { 45, DevicePlatformEnum.Cpp3 },
                    { 46, DevicePlatformEnum.Cpp3 },
                    { 47, DevicePlatformEnum.Cpp3 },
                    { 48, DevicePlatformEnum.Cpp3 },
                    { 50, DevicePlatformEnum.Cpp3 },
                    { 53, DevicePlatformEnum.Cpp4 },
                    { 54, DevicePlatformEnum.Cpp4 },
                    { 55, DevicePlatformEnum.Cpp3 },
                    { 56, DevicePlatformEnum.Cpp3 },
                    { 57, DevicePlatformEnum.Cpp3 },
                    { 58, DevicePlatformEnum.Cpp3 },
                    { 59, DevicePlatformEnum.Cpp3 },
                    { 60, DevicePlatformEnum.Cpp3 },
                    { 61, DevicePlatformEnum.Cpp3 },
                    { 62, DevicePlatformEnum.Cpp3 },
                    { 63, DevicePlatformEnum.Cpp3 },
                    { 64, DevicePlatformEnum.Cpp3 },
                    { 65, DevicePlatformEnum.Cpp3 },
                    { 66, DevicePlatformEnum.Cpp3 },
                    { 67, DevicePlatformEnum.Cpp3 },
                    { 69, DevicePlatformEnum.Cpp3 },
                    { 70, DevicePlatformEnum.Cpp4 },
                    { 71, DevicePlatformEnum.Cpp4 },
                    { 72, DevicePlatformEnum.Cpp4 },
                    { 73, DevicePlatformEnum.Cpp3 },
                    { 74, DevicePlatformEnum.Cpp3 },
                    { 75, DevicePlatformEnum.Cpp3 },
                    { 76, DevicePlatformEnum.Cpp3 },
                    { 77, DevicePlatformEnum.Cpp4 },
                    { 78, DevicePlatformEnum.Cpp5 },
                    { 79, DevicePlatformEnum.Cpp4 },
                    { 80, DevicePlatformEnum.Cpp4 },
                    { 82, DevicePlatformEnum.Cpp4 },
                    { 85, DevicePlatformEnum.Cpp6 },
                    { 86, DevicePlatformEnum.Cpp4 },
                    { 87, DevicePlatformEnum.Cpp4 },
                    { 88, DevicePlatformEnum.Cpp4 },
                    { 89, DevicePlatformEnum.Cpp4 },
                    { 90, DevicePlatformEnum.Cpp4 },
                    { 91, DevicePlatformEnum.Cpp4 },
                    { 92, DevicePlatformEnum.Cpp4 },
                    { 93, DevicePlatformEnum.Cpp4 },
                    { 94, DevicePlatformEnum.Cpp4 },
                    { 95, DevicePlatformEnum.Cpp4 },
                    { 96, DevicePlatformEnum.Cpp4 },
                    { 97, DevicePlatformEnum.Cpp4 },
                    { 98, DevicePlatformEnum.Cpp4 },
                    { 99, DevicePlatformEnum.Cpp4 },
                    { 100, DevicePlatformEnum.Cpp4 },
                    { 101, DevicePlatformEnum.Cpp4 },
                    { 102, DevicePlatformEnum.Cpp4 },
                    { 103, DevicePlatformEnum.Cpp4 },
                    { 104, DevicePlatformEnum.Cpp4 },
                    { 105, DevicePlatformEnum.Cpp4 },
                    { 106, DevicePlatformEnum.Cpp4 },
                    { 108, DevicePlatformEnum.Cpp5 },
                    { 109, DevicePlatformEnum.Cpp4 },
                    { 110, DevicePlatformEnum.Cpp4 },
                    { 111, DevicePlatformEnum.Cpp6 },
                    { 113, DevicePlatformEnum.Cpp7 },
                    { 114, DevicePlatformEnum.Cpp4 },
                    { 115, DevicePlatformEnum.Cpp4 },
                    { 116, DevicePlatformEnum.Cpp7 },
                    { 117, DevicePlatformEnum.Cpp4 },
                    { 118, DevicePlatformEnum.Cpp5 },
                    { 120, DevicePlatformEnum.Cpp4 },
                    { 121, DevicePlatformEnum.Cpp4 },
                    { 122, DevicePlatformEnum.Cpp4 },
                    { 123, DevicePlatformEnum.Cpp4 },
                    { 124, DevicePlatformEnum.Cpp4 },
                    { 125, DevicePlatformEnum.Cpp4 },
                    { 126, DevicePlatformEnum.Cpp4 },
                    { 127, DevicePlatformEnum.Cpp4 },
                    { 128, DevicePlatformEnum.Cpp4 },
                    { 129, DevicePlatformEnum.Cpp4 },
                    { 130, DevicePlatformEnum.Cpp4 },
                    { 131, DevicePlatformEnum.Cpp4 },
                    { 132, DevicePlatformEnum.Cpp4 },
                    { 133, DevicePlatformEnum.Cpp7 },
                    { 134, DevicePlatformEnum.Cpp7 },
                    { 136, DevicePlatformEnum.Cpp4 },
                    { 137, DevicePlatformEnum.Cpp4 },
                    { 139, DevicePlatformEnum.Cpp4 },
                    { 140, DevicePlatformEnum.Cpp7 },
                    { 141, DevicePlatformEnum.Cpp4 },
                    { 142, DevicePlatformEnum.Cpp4 },
                    { 145, DevicePlatformEnum.Cpp8 },
                    { 148, DevicePlatformEnum.Cpp8 },
                    { 149, DevicePlatformEnum.Cpp7 },
                    { 150, DevicePlatformEnum.Cpp9 },
                    { 151, DevicePlatformEnum.Cpp8 },
                    { 153, DevicePlatformEnum.Cpp9 },
                    { 154, DevicePlatformEnum.Cpp9 },
                    { 155, DevicePlatformEnum.Cpp9 },
                    { 156, DevicePlatformEnum.Cpp9 },
                    { 157, DevicePlatformEnum.Cpp9 },
                    { 158, DevicePlatformEnum.Cpp9 },
                    { 159, DevicePlatformEnum.Cpp9 },
                    { 160, DevicePlatformEnum.Cpp9 },
                    { 161, DevicePlatformEnum.Cpp9 },
                    { 162, DevicePlatformEnum.Cpp9 },
                    { 163, DevicePlatformEnum.Cpp9 },
                    { 168, DevicePlatformEnum.Cpp9 },
                    { 258, DevicePlatformEnum.Cpp3 },
                    { 259, DevicePlatformEnum.Cpp3 },
                    { 260, DevicePlatformEnum.Cpp3 },
                    { 264, DevicePlatformEnum.Cpp3 },
                    { 265, DevicePlatformEnum.Cpp3 },
                    { 266, DevicePlatformEnum.Cpp3 },
                    { 267, DevicePlatformEnum.Cpp3 },
                    { 268, DevicePlatformEnum.Cpp3 },
                    { 269, DevicePlatformEnum.Cpp3 }
                };
        }
    }
}
