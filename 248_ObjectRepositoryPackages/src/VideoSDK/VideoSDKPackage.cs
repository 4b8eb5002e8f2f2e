/*
 * Declares the video SDK data package at major version 5 and migrates stored video SDK objects
 * from older versions. Upgrade handles one major version per call, from 2 through 5, and returns
 * false for any other version. Each step walks the objects of one type from the broker and sets
 * members that the older data lacks. Install adds nothing, and branch reintegration is never
 * performed.
 */
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.VideoSDK
{
    /// <summary>
    /// MajorVersion 5 equals the highest version that has a case in Upgrade.
    /// </summary>
    [DataPackage(MajorVersion = 5, MinorVersion = 0)]
    public class VideoSDKPackage : IDataPackage
    {
        /// <summary>
        /// Installing the package adds nothing to the broker.
        /// </summary>
        public void Install(ObjectBroker broker)
        {
        }

        public bool Upgrade(MigrationHelper helper, int majorVersion)
        {
            // Each handled case returns true after its loop. Versions without a case, such as 1 or
            // 6, return false.
            switch (majorVersion)
            {
                case 2:
                    // ToArray takes a snapshot of the encoders before the loop starts. The other
                    // cases iterate the broker's collection directly.
                    var devices = helper.Broker[typeof (VideoSDKEncoderDataObject)].ToArray();
                    // The foreach casts each element to VideoSDKEncoderDataObject, so an element
                    // of any other type would throw InvalidCastException.
                    foreach (VideoSDKEncoderDataObject encoderData in devices)
                    {
                        // Maps the numeric DeviceType to both the SDK type name and the display
                        // type. For example, 0x02 sets VsdkDeviceTypeName to its dte-prefixed name
                        // and VrmDeviceType to a display string. The codes 0x00, 0xfc and 0x101
                        // get their own SDK names but a VrmDeviceType of "Unknown".
                        switch (encoderData.DeviceType)
                        {
                            case 0x00: //dteUnknown
                                encoderData.VsdkDeviceTypeName = "dteUnknown";
                                encoderData.VrmDeviceType = "Unknown";
                                break;
                            case 0x01: //dteVIPX1
                                encoderData.VsdkDeviceTypeName = "dteVIPX1";
                                encoderData.VrmDeviceType = "VIP X1";
                                break;
                            case 0x02: //dteVIPX2
                                encoderData.VsdkDeviceTypeName = "dteVIPX2";
                                encoderData.VrmDeviceType = "VIP X2";
                                break;
                            case 0x03: //dteVIPXD
                                encoderData.VsdkDeviceTypeName = "dteVIPXD";
                                encoderData.VrmDeviceType = "VIP XD";
                                break;
                            case 0x05: //dteVideoJetX10
                                encoderData.VsdkDeviceTypeName = "dteVideoJetX10";
                                encoderData.VrmDeviceType = "VideoJet X10";
                                break;
                            case 0x06: //dteVideoJetX20
                                encoderData.VsdkDeviceTypeName = "dteVideoJetX20";
                                encoderData.VrmDeviceType = "VideoJet X20";
                                break;
                            case 0x07: //dteVideoJetX40
                                encoderData.VsdkDeviceTypeName = "dteVideoJetX40";
                                encoderData.VrmDeviceType = "VideoJet X40";
                                break;
                            case 0x0D: //dteDinionIP
                                encoderData.VsdkDeviceTypeName = "dteDinionIP";
                                encoderData.VrmDeviceType = "Dinion-IP";
                                break;
                            case 0x0E: //dteG4AutoDomeIP
                                encoderData.VsdkDeviceTypeName = "dteG4AutoDomeIP";
                                encoderData.VrmDeviceType = "Gen4 Auto Dome";
                                break;
                            case 0x0F: //dteVIP1600
                                encoderData.VsdkDeviceTypeName = "dteVIP1600";
                                encoderData.VrmDeviceType = "VIP X1600";
                                break;
                            case 0x11: //dteFlexiDomeIP
                                encoderData.VsdkDeviceTypeName = "dteFlexiDomeIP";
                                encoderData.VrmDeviceType = "FlexiDome-IP";
                                break;
                            case 0x13: //dteVIP1600XF
                                encoderData.VsdkDeviceTypeName = "dteVIP1600XF";
                                encoderData.VrmDeviceType = "VIP 1600 XF";
                                break;
                            case 0x15: //dteVIP1600XFM4
                                encoderData.VsdkDeviceTypeName = "dteVIP1600XFM4";
                                encoderData.VrmDeviceType = "VIP X1600-XFM4";
                                break;
                            case 0xfc: //dteSM
                                encoderData.VsdkDeviceTypeName = "dteSM";
                                encoderData.VrmDeviceType = "Unknown";
                                break;
                            case 0x101: //dteNVR
                                encoderData.VsdkDeviceTypeName = "dteNVR";
                                encoderData.VrmDeviceType = "Unknown";
                                break;
                            case 0x102: //dteVideoJet8000
                                encoderData.VsdkDeviceTypeName = "dteVideoJet8000";
                                encoderData.VrmDeviceType = "VideoJet 8000/V8";
                                break;
                            case 0x103: //dteVIP10
                                encoderData.VsdkDeviceTypeName = "dteVIP10";
                                encoderData.VrmDeviceType = "VIP 10";
                                break;
                            case 0x104: //dteVIP1000
                                encoderData.VsdkDeviceTypeName = "dteVIP1000";
                                encoderData.VrmDeviceType = "VIP 1000";
                                break;
                            case 0x109: //dteVideoJet1000
                                encoderData.VsdkDeviceTypeName = "dteVideoJet1000";
                                encoderData.VrmDeviceType = "VideoJet 1000";
                                break;
                            case 0x10A: //dteVideoJet100
                                encoderData.VsdkDeviceTypeName = "dteVideoJet100";
                                encoderData.VrmDeviceType = "VideoJet 100";
                                break;
                            case 0x10B: //dteVideoJet10
                                encoderData.VsdkDeviceTypeName = "dteVideoJet10";
                                encoderData.VrmDeviceType = "VideoJet 10";
                                break;
                            case 0x10C: //dteVideoJet8008
                                encoderData.VsdkDeviceTypeName = "dteVideoJet8008";
                                encoderData.VrmDeviceType = "VideoJet 8008/V8x8";
                                break;
                            case 0x10D: //dteVideoJet8004
                                encoderData.VsdkDeviceTypeName = "dteVideoJet8004";
                                encoderData.VrmDeviceType = "VideoJet 8004/V8x4";
                                break;
                            case 0x210: //dteDivar2
                                encoderData.VsdkDeviceTypeName = "dteDivar2";
                                encoderData.VrmDeviceType = "Divar2";
                                break;
                            default:
                                // A DeviceType with no case, such as 0x04, stops the migration
                                // with this exception. Encoders that come earlier in the snapshot
                                // already hold their new values when it is thrown.
                                throw new System.InvalidOperationException("Unknown device type: " + encoderData.DeviceType);
                        }
                    }
                    return true;

                case 3:
                    // The lookup uses the base type DecoderDeviceDataObject and not the video SDK
                    // decoder type, so every decoder returned gets a VsdkDeviceTypeName here.
                    var decoders = helper.Broker[typeof(DecoderDeviceDataObject)];
                    foreach (DecoderDeviceDataObject decoderData in decoders)
                    {
                        // Only five codes are named, and VrmDeviceType is not touched. Unlike the
                        // encoder step, an unlisted code never throws here.
                        switch (decoderData.DeviceType)
                        {
                            case 0x03: //dteVIPXD
                                decoderData.VsdkDeviceTypeName = "dteVIPXD";
                                break;
                            case 0x103: //dteVIP10
                                decoderData.VsdkDeviceTypeName = "dteVIP10";
                                break;
                            case 0x13: //dteVIP1600XF
                                decoderData.VsdkDeviceTypeName = "dteVIP1600XF";
                                break;
                            case 0x10B: //dteVideoJet10
                                decoderData.VsdkDeviceTypeName = "dteVideoJet10";
                                break;
                            case 0x109: //dteVideoJet1000
                                decoderData.VsdkDeviceTypeName = "dteVideoJet1000";
                                break;
                            default :
                                // Any other code, for example 0x01, gets "dteUnknown".
                                decoderData.VsdkDeviceTypeName = "dteUnknown";
                                break;
                        }
                    }
                    return true;

                case 4:
                    var encoders = helper.Broker[typeof(VideoSDKEncoderDataObject)];
                    foreach (VideoSDKEncoderDataObject encoder in encoders)
                    {
                        // Copies VrmDeviceType, the value filled in by the version-2 step, into
                        // FriendlyName for each encoder. Any earlier FriendlyName is overwritten.
                        encoder.FriendlyName = encoder.VrmDeviceType;
                    }
                    return true;

                case 5:
                    var videoSdkDecoders = helper.Broker[typeof(VideoSDKDecoderDataObject)];
                    foreach (VideoSDKDecoderDataObject decoderData in videoSdkDecoders)
                    {
                        // Every video SDK decoder is set to TCP streaming, whatever its previous
                        // value was.
                        decoderData.StreamingProtocol = StreamingProtocol.Tcp;
                    }
                    return true;

                default:
                    return false;
            }
        }

        public bool ReintegrateBranch(MigrationHelper helper, int sourceMajorVersion, string sourceBranch, out int resultingVersion)
        {
            // Always reports that no reintegration took place: resultingVersion is -1 and the
            // method returns false.
            resultingVersion = -1;
            return false;
        }
    }
}
