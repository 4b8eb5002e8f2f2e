using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities
{
    /// <summary>
    /// Generic capabilities for encoder, cameras and recording stations
    /// </summary>
    public sealed class GenericCapabilities : ISubDeviceCapabilities, IVideoCodecCapabilities
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GenericCapabilities"/> class.
        /// </summary>
        public GenericCapabilities()
        {
            // CodecPairs drives every encoder platform lookup. With it empty, no codec matches, so
            // EncoderPlatform falls back to Other (or OtherHd never triggers).
            this.CodecPairs = new List<CodecPair>();
            this.CodecToLines = new Dictionary<int, CodecPair>();
            this.CodecPairsToLines = new Dictionary<int, List<CodecPair>>();
        }

        /// <summary>
        /// Gets or sets a value indicating whether [only hardware id available].
        /// </summary>
        /// <value>
        /// <c>true</c> if [only hardware id available]; otherwise, <c>false</c>.
        /// </value>
        public bool OnlyHardwareIdAvailable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has decoder capabilities.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has decoder capabilities; otherwise, <c>false</c>.
        /// </value>
        public bool HasDecoderCapabilities { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has encoder capabilities.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has encoder capabilities; otherwise, <c>false</c>.
        /// </value>
        public bool HasEncoderCapabilities { get; set; }

        /// <summary>
        /// Gets or sets the hw identifier.
        /// </summary>
        /// <value>
        /// The hardware identifier.
        /// </value>
        public int HardwareId { get; set; }

        #region Codec encoder info

        /// <summary>
        /// Gets or sets a name of the VSDK device type.
        /// </summary>
        /// <value>
        /// The name of the VSDK device type.
        /// </value>
        public string VsdkDeviceType { get; set; }

        /// <summary>
        /// Gets or sets the VRM device family name.
        /// </summary>
        /// <value>
        /// The VRM device type.
        /// </value>
        public string VrmDeviceType { get; set; }

        /// <summary>
        /// Gets the device family.
        /// </summary>
        /// <value>
        /// The device family.
        /// </value>
        public GenericDeviceFamilyEnum DeviceFamily { get; set; }

        /// <summary>
        /// Gets the platform.
        /// </summary>
        /// <value>
        /// The platform.
        /// </value>
        public GenericDevicePlatformEnum Platform { get; set; }

        /// <summary>
        /// Gets the type of the encoder platform.
        /// </summary>
        /// <value>
        /// The type of the encoder platform.
        /// </value>
        public GenericEncoderPlatformEnum EncoderPlatform
        {
            // Computed on every read from Platform and CodecPairs, never stored. Changing either
            // changes the result at once, and nothing is cached.
            get
            {
                // Each platform has its own codec tables and fallback. Cpp4 and Cpp73 end at
                // Other, while Cpp5, Cpp6 and Cpp7 fall through to the generic OtherHd check.
                if (Platform == GenericDevicePlatformEnum.Cpp4)
                {
                    return this.EncoderPlatformForCpp4();
                }

                if (Platform == GenericDevicePlatformEnum.Cpp5)
                {
                    return this.EncoderPlatformForCpp5();
                }

                if (Platform == GenericDevicePlatformEnum.Cpp6)
                {
                    return this.EncoderPlatformForCpp6();
                }

                if (Platform == GenericDevicePlatformEnum.Cpp7)
                {
                    return this.EncoderPlatformForCpp7();
                }

                if (Platform == GenericDevicePlatformEnum.Cpp73)
                {
                    return this.EncoderPlatformForCpp73();
                }

                // Any platform not listed above, including values added to the enum later, is
                // judged only by the generic HD test.
                return this.EncoderPlatformForOther();
            }
        }

        private GenericEncoderPlatformEnum EncoderPlatformForOther()
        {
            // A pair counts if either of its two streams matches, so one HD codec on a secondary
            // stream is enough to report OtherHd.
            if (this.CodecPairs.Any(a => this.CodecOtherHd(a.CodecStream1) || this.CodecOtherHd(a.CodecStream2)))
            {
                return GenericEncoderPlatformEnum.OtherHd;
            }

            return GenericEncoderPlatformEnum.Other;
        }

        private bool CodecOtherHd(uint codec)
        {
            // Codecs in this list are treated as non-HD. Any other codec up to and including 100
            // counts as HD, and codecs above 100 never do. For example, 4 gives true, 52 gives
            // false and 101 gives false.
            switch (codec)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 10:
                case 12:
                case 13:
                case 14:
                case 15:
                case 18:
                case 52:
                    return false;
                default:
                    return codec <= 100;
            }
        }

        private GenericEncoderPlatformEnum EncoderPlatformForCpp6()
        {
            // The checks run from the highest class to the lowest, and the first match wins. A
            // device listing both 22 and 4 reports UltraHd, so reordering these tests changes the
            // result.
            if (this.CodecPairs.Any(a => this.CodecCpp6UltraHd(a.CodecStream1) || this.CodecCpp6UltraHd(a.CodecStream2)))
            {
                return GenericEncoderPlatformEnum.Cpp6UltraHd;
            }

            if (this.CodecPairs.Any(a => this.CodecCpp6Mp12(a.CodecStream1) || this.CodecCpp6Mp12(a.CodecStream2)))
            {
                return GenericEncoderPlatformEnum.Cpp6Mp12Ration4To3;
            }

            if (this.CodecPairs.Any(a => this.CodecCpp6Mp5R169(a.CodecStream1) || this.CodecCpp6Mp5R169(a.CodecStream2)))
            {
                return GenericEncoderPlatformEnum.Cpp6Mp5Ratio16To9;
            }

            if (this.CodecPairs.Any(a => this.CodecCpp6Mp5R43(a.CodecStream1) || this.CodecCpp6Mp5R43(a.CodecStream2)))
            {
                return GenericEncoderPlatformEnum.Cpp6Mp5Ratio4To3;
            }

            if (this.CodecPairs.Any(a => this.CodecCpp6Hd(a.CodecStream1) || this.CodecCpp6Hd(a.CodecStream2)))
            {
                return GenericEncoderPlatformEnum.Cpp6Hd1080P30;
            }

            return this.EncoderPlatformForOther();
        }

        /// <summary>
        /// This repeats the Cpp6 ladder exactly, so Cpp7 devices map onto the Cpp6 platform values.
        /// Any change to one ladder has to be mirrored in the other to keep them alike.
        /// </summary>
        private GenericEncoderPlatformEnum EncoderPlatformForCpp7()
        {
            if (this.CodecPairs.Any(a => this.CodecCpp6UltraHd(a.CodecStream1) || this.CodecCpp6UltraHd(a.CodecStream2)))
            {
                return GenericEncoderPlatformEnum.Cpp6UltraHd;
            }

            if (this.CodecPairs.Any(a => this.CodecCpp6Mp12(a.CodecStream1) || this.CodecCpp6Mp12(a.CodecStream2)))
            {
                return GenericEncoderPlatformEnum.Cpp6Mp12Ration4To3;
            }

            if (this.CodecPairs.Any(a => this.CodecCpp6Mp5R169(a.CodecStream1) || this.CodecCpp6Mp5R169(a.CodecStream2)))
            {
                return GenericEncoderPlatformEnum.Cpp6Mp5Ratio16To9;
            }

            if (this.CodecPairs.Any(a => this.CodecCpp6Mp5R43(a.CodecStream1) || this.CodecCpp6Mp5R43(a.CodecStream2)))
            {
                return GenericEncoderPlatformEnum.Cpp6Mp5Ratio4To3;
            }

            if (this.CodecPairs.Any(a => this.CodecCpp6Hd(a.CodecStream1) || this.CodecCpp6Hd(a.CodecStream2)))
            {
                return GenericEncoderPlatformEnum.Cpp6Hd1080P30;
            }

            return this.EncoderPlatformForOther();
        }

        /// <summary>
        /// The tables below are disjoint from one another, so on Cpp6 and Cpp7 each codec falls
        /// into at most one class.
        /// </summary>
        private bool CodecCpp6UltraHd(uint codec)
        {
            if (codec == 22 ||
                codec == 24)
            {
                return true;
            }

            return false;
        }

        private bool CodecCpp6Mp12(uint codec)
        {
            if (codec == 23 ||
                codec == 29 ||
                codec == 30)
            {
                return true;
            }

            return false;
        }

        private bool CodecCpp6Mp5R169(uint codec)
        {
            switch (codec)
            {
                case 21:
                case 35:
                case 37:
                case 53:
                case 63:
                case 64:
                case 65:
                case 67:
                    return true;
                default:
                    return false;
            }
        }

        private bool CodecCpp6Mp5R43(uint codec)
        {
            switch (codec)
            {
                case 20:
                case 31:
                case 41:
                case 54:
                case 55:
                case 56:
                    return true;
                default:
                    return false;
            }
        }

        private bool CodecCpp6Hd(uint codec)
        {
            switch (codec)
            {
                case 4:
                case 5:
                case 6:
                case 9:
                case 16:
                case 17:
                case 26:
                case 27:
                case 28:
                case 32:
                case 33:
                case 34:
                case 36:
                case 38:
                case 39:
                case 40:
                case 42:
                case 43:
                case 45:
                case 46:
                case 50:
                case 51:
                case 57:
                case 58:
                case 59:
                case 60:
                case 61:
                case 62:
                case 66:
                case 68:
                    return true;
                default:
                    return false;
            }
        }

        private GenericEncoderPlatformEnum EncoderPlatformForCpp5()
        {
            // Only codec 3 is told apart on Cpp5. Every other codec goes to the generic HD test.
            if (this.CodecPairs.Any(a => a.CodecStream1 == 3 || a.CodecStream2 == 3))
            {
                return GenericEncoderPlatformEnum.Cpp5Sd4Cif;
            }

            return this.EncoderPlatformForOther();
        }

        private GenericEncoderPlatformEnum EncoderPlatformForCpp4()
        {
            // Order matters here. For example, 36 is both Mp5 here and HD elsewhere, and Mp5 is
            // checked first so it wins. The dome checks sit just above their non-dome match for
            // codec 6 and codec 3, so a dome takes the dome variant.
            if (this.CodecPairs.Any(a => this.CodecCpp4Mp5(a.CodecStream1) || this.CodecCpp4Mp5(a.CodecStream2)))
            {
                return GenericEncoderPlatformEnum.Cpp4MpP12;
            }

            // Codec 6 on a dome gives the dome variant. A non-dome with codec 6 is caught by the
            // Hd1080 list below.
            if (this.IsDome && this.CodecPairs.Any(a => a.CodecStream1 == 6 || a.CodecStream2 == 6))
            {
                return GenericEncoderPlatformEnum.Cpp4Hd1080P30Dome;
            }

            if (this.CodecPairs.Any(a => this.CodecCpp4Hd1080(a.CodecStream1) || this.CodecCpp4Hd1080(a.CodecStream2)))
            {
                return GenericEncoderPlatformEnum.Cpp4Hd1080P30;
            }

            if (this.CodecPairs.Any(a => a.CodecStream1 == 5 || a.CodecStream2 == 5))
            {
                return GenericEncoderPlatformEnum.Cpp4Hd720P60;
            }

            if (this.CodecPairs.Any(a => a.CodecStream1 == 4 || a.CodecStream2 == 4))
            {
                return GenericEncoderPlatformEnum.Cpp4Hd720P30;
            }

            if (this.IsDome && this.CodecPairs.Any(a => a.CodecStream1 == 3 || a.CodecStream2 == 3))
            {
                return GenericEncoderPlatformEnum.Cpp4Sd4CifDome;
            }

            if (this.CodecPairs.Any(a => a.CodecStream1 == 3 || a.CodecStream2 == 3))
            {
                return GenericEncoderPlatformEnum.Cpp4Sd640X480;
            }

            // Unlike the other branches, Cpp4 never reports OtherHd. Unmatched codecs give plain
            // Other.
            return GenericEncoderPlatformEnum.Other;
        }

        private bool CodecCpp4Mp5(uint codec)
        {
            switch (codec)
            {
                case 11:
                case 31:
                case 35:
                case 36:
                case 38:
                case 41:
                case 53:
                case 54:
                case 55:
                case 56:
                case 57:
                case 58:
                case 59:
                case 63:
                case 64:
                case 65:
                case 67:
                    return true;
                default:
                    return false;
            }
        }

        private bool CodecCpp4Hd1080(uint codec)
        {
            switch (codec)
            {
                case 6:
                case 9:
                case 16:
                case 17:
                case 32:
                case 34:
                case 39:
                case 40:
                case 42:
                case 60:
                case 61:
                case 62:
                case 66:
                case 68:
                    return true;
                default: 
                    return false;
            }
        }

        private GenericEncoderPlatformEnum EncoderPlatformForCpp73()
        {
            // The Cpp73 UltraHd set also takes 23, 29 and 30, which Cpp6 counts as Mp12. Cpp73 has
            // no Mp12 class.
            if (this.CodecPairs.Any(a => this.CodecCpp73UltraHd(a.CodecStream1) || this.CodecCpp73UltraHd(a.CodecStream2)))
            {
                return GenericEncoderPlatformEnum.Cpp73UltraHd;
            }

            if (this.CodecPairs.Any(a => this.CodecCpp73Mp5(a.CodecStream1) || this.CodecCpp73Mp5(a.CodecStream2)))
            {
                return GenericEncoderPlatformEnum.Cpp73Mp5;
            }

            if (this.CodecPairs.Any(a => this.CodecCpp73Hd1080(a.CodecStream1) || this.CodecCpp73Hd1080(a.CodecStream2)))
            {
                return GenericEncoderPlatformEnum.Cpp73Hd1080P30;
            }

            // Cpp73 also stops at plain Other rather than running the generic HD test.
            return GenericEncoderPlatformEnum.Other;
        }

        private bool CodecCpp73Hd1080(uint codec)
        {
            switch (codec)
            {
                case 6:
                case 9:
                case 15:
                case 16:
                case 17:
                case 27:
                case 28:
                case 32:
                case 34:
                case 38:
                case 41:
                case 45:
                case 46:
                case 51:
                case 57:
                case 59:
                case 60:
                case 61:
                case 62:
                case 66:
                case 68:
                    return true;
                default:
                    return false;
            }
        }

        private bool CodecCpp73Mp5(uint codec)
        {
            switch (codec)
            {
                case 11:
                case 20:
                case 21:
                case 35:
                case 36:
                case 37:
                case 53:
                case 54:
                case 55:
                case 56:
                case 63:
                case 64:
                case 65:
                case 67:
                    return true;
                default:
                    return false;
            }
        }

        private bool CodecCpp73UltraHd(uint codec)
        {
            if (codec == 22 ||
                codec == 23 ||
                codec == 24 ||
                codec == 29 ||
                codec == 30)
            {
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Gets the number of video inputs.
        /// </summary>
        /// <value>
        /// The number of video inputs.
        /// </value>
        public int NumberOfVideoInputs { get; set; }

        /// <summary>
        /// Gets the number of video outputs.
        /// </summary>
        /// <value>
        /// The number of video outputs.
        /// </value>
        public int NumberOfVideoOutputs { get; set; }

        /// <summary>
        /// Gets the number of relays.
        /// </summary>
        /// <value>
        /// The number of relays.
        /// </value>
        public int NumberOfRelays { get; set; }

        /// <summary>
        /// Gets the number of alarm inputs.
        /// </summary>
        /// <value>
        /// The number of alarm inputs.
        /// </value>
        public int NumberOfAlarmInputs { get; set; }

        /// <summary>
        /// Gets the number of serial ports.
        /// </summary>
        /// <value>
        /// The number of serial ports.
        /// </value>
        public int NumberOfSerialPorts { get; set; }

        /// <summary>
        /// Gets the number of audio inputs.
        /// </summary>
        /// <value>
        /// The number of audio inputs.
        /// </value>
        public int NumberOfAudioInputs { get; set; }

        /// <summary>
        /// Gets the number of audio outputs.
        /// </summary>
        /// <value>
        /// The number of audio outputs.
        /// </value>
        public int NumberOfAudioOutputs { get; set; }

        /// <summary>
        /// Gets or sets the number of streams.
        /// </summary>
        /// <value>
        /// The number of streams.
        /// </value>
        public int NumberOfStreams { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is dome.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is dome; otherwise, <c>false</c>.
        /// </value>
        public bool IsDome { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is bilinx dome protocol.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is bilinx dome protocol; otherwise, <c>false</c>.
        /// </value>
        public bool IsBilinxDomeProtocol { get; set; }

        public bool SupportUDPEncryption { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether no video codecs are needed.
        /// </summary>
        public bool DoNotNeedCodecs { get; set; }

        #region codec info
        /// <summary>
        /// Are any values of the codecs available?
        /// </summary>
        /// <value>
        ///   <c>true</c> if codec values are available; otherwise, <c>false</c>.
        /// </value>
        public bool CodecsAvailable { get; set; }

        /// <summary>
        /// Codec of first stream <br/>
        /// see <see cref="Ixdalin.Cctv.VideoApi.Codec.CodecEnum"></see><br/>
        /// see <see cref="Ixdalin.VideoApi.Codec.CodecEnumV2"></see>
        /// </summary>
        /// <value>
        /// The codec stream1.
        /// </value>
        public uint Codec1 { get; set; }

        /// <summary>
        /// Codec of second stream<br/>
        /// see <see cref="Ixdalin.Cctv.VideoApi.Codec.CodecEnum"></see> <br/>
        /// see <see cref="Ixdalin.VideoApi.Codec.CodecEnumV2"></see>
        /// </summary>
        /// <value>
        /// The codec stream2.
        /// </value>
        public uint Codec2 { get; set; }
        #endregion

        /// <summary>
        /// Gets the codec pair for each line, by line index.
        /// </summary>
        public IDictionary<int, CodecPair> CodecToLines { get; }

        /// <summary>
        /// Gets or sets a value indicating wether dewarping on client is possible.
        /// </summary>
        public bool IsDewarpingOnClientPossible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has virtual lines.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has virtual lines; otherwise, <c>false</c>.
        /// </value>
        public bool HasVirtualLines { get; set; }

        /// <summary>
        /// Gets or sets the panoramic mode.
        /// </summary>
        /// <value>
        /// The panoramic mode.
        /// </value>
        public GenericPanoramicMode PanoramicMode { get; set; }

        /// <summary>
        /// Gets the codec pairs of a corresponding device.
        /// </summary>
        public IList<CodecPair> CodecPairs { get; private set; }

        /// <summary>
        /// Gets the codec pairs of a corresponding device.
        /// </summary>
        public IDictionary<int, List<CodecPair>> CodecPairsToLines { get; private set; }

        /// <summary>
        /// Gets or sets all supported grid layouts (1 device can support more than one layout)
        /// </summary>
        public int[][] SupportedLayouts { get; set; }

        /// <summary>
        /// Gets the recording capability.
        /// </summary>
        /// <value>
        /// The recording capability.
        /// </value>
        public GenericRecordingCapabilityEnum RecordingCapability { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance has local storage.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has local storage; otherwise, <c>false</c>.
        /// </value>
        public bool HasLocalStorage { get; set; }

        /// <summary>
        /// Gets the variant identifier.
        /// </summary>
        /// <value>
        /// The variant identifier.
        /// </value>
        public int VariantId { get; set; }

        /// <summary>
        /// Gets the bicom identifier.
        /// </summary>
        /// <value>
        /// The bicom identifier.
        /// </value>
        public int BicomId { get; set; }

        /// <summary>
        /// Gets the product identifier.
        /// </summary>
        /// <value>
        /// The product identifier.
        /// </value>
        public int ProductId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="GenericCapabilities"/> supports web server over https at port 443.
        /// </summary>
        /// <value>
        ///   <c>true</c> if https at port 443 is supported; otherwise, <c>false</c>.
        /// </value>
        public bool SupportsHttps { get; set; }

        /// <summary>
        /// Gets or sets whether this <see cref="GenericCapabilities" /> supports volume setting.
        /// </summary>
        public bool SupportsVolumeSetting { get; set; }

        /// <summary>
        /// Gets or sets the sofware version (e.g. of the web server).
        /// </summary>
        /// <value>
        /// The sofware version.
        /// </value>
        public Version SofwareVersion { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="GenericCapabilities"/> uses H265.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [uses h265]; otherwise, <c>false</c>.
        /// </value>
        public bool UsesH265 { get; set; }

        /// <summary>
        /// Gets or sets the IP address of the associated VideoJet Connect.
        /// </summary>
        /// <value>
        /// The associated IP address of the VideoJet Connect.
        /// </value>
        public string VideoJetConnectIpAddress { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this device is part of a dvr server cluster.
        /// </summary>
        public bool IsClusteredDevice { get; set; }

        /// <summary>
        /// Gets or sets the device identifier.
        /// </summary>
        /// <value>
        /// The device identifier.
        /// </value>
        public Guid DeviceId { get; set; }

        /// <summary>
        /// Gets or sets the CTN (Catalog Type Number).
        /// </summary>
        /// <value>
        /// The CTN.
        /// </value>
        public string Ctn { get; set; }

        /// <summary>
        /// Gets or sets the prog identifier.
        /// </summary>
        /// <value>
        /// The prog identifier.
        /// </value>
        public string ProgId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is in force password mode.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is in force password mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsInForcePasswordMode { get; set; }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public GenericCapabilities Clone()
        {
            // This is a shallow copy. The clone shares CodecPairs, CodecToLines, CodecPairsToLines
            // and SupportedLayouts with the source, so changing them through either instance
            // affects both.
            return (GenericCapabilities)this.MemberwiseClone();
        }

        #region Debug and Log functions

        /// <summary>
        /// Debugs the information.
        /// </summary>
        /// <returns></returns>
        public string DebugInfo()
        {
            StringBuilder sb = new StringBuilder();

            // This reads EncoderPlatform, so the codec tables are evaluated on every call.
            sb.AppendLine(string.Format("Ctn: {0}/ProgId: {1}/VsdkDeviceType: {2}/VrmDeviceType: {3}/DeviceFamily: {4}/Platform: {5}/EncoderPlatform: {6}", Ctn, ProgId, VsdkDeviceType, VrmDeviceType, DeviceFamily, Platform, EncoderPlatform));
            sb.AppendLine(string.Format("HardwareId:0X{0:X} (only avail: {1})/NumberOfVideoInputs: {2} (V.Outputs: {3})/NumberOfRelays: {4}/NumberOfAlarmInputs: {5}/NumberOfSerialPorts: {6}", HardwareId, OnlyHardwareIdAvailable, NumberOfVideoInputs, NumberOfVideoOutputs, NumberOfRelays, NumberOfAlarmInputs, NumberOfSerialPorts));
            sb.AppendLine(string.Format("RecordingCapability: {0}/HasLocalStorage: {1}/VariantId: {2}/ProductId: {3}/BicomId: {4}/SupportsHttps443: {5}/SofwareVersion: {6}/UsesH265: {7}" +
                                        " SupportsUDPEncryption: {8}",
                                        RecordingCapability,
                                        HasLocalStorage,
                                        VariantId,
                                        ProductId,
                                        BicomId,
                                        SupportsHttps,
                                        SofwareVersion,
                                        UsesH265,
                                        SupportUDPEncryption));
            sb.AppendLine(string.Format("NumberOfAudioInputs: {0} (A.Outputs: {1})/NumberOfStreams: {2}/IsDome: {3}/IsBilinxDomeProtocol: {4}/Codec1: {5} (Codec2: {6})", NumberOfAudioInputs, NumberOfAudioOutputs, NumberOfStreams, IsDome, IsBilinxDomeProtocol, Codec1, Codec2));
            string layoutinfo = string.Empty;
            // Null layouts print an empty section. Each inner array must be non-null, or the loop
            // below throws.
            if (SupportedLayouts != null)
            {
                for (int i = 0; i < SupportedLayouts.Length; i++)
                {
                    var currentChannel = SupportedLayouts[i];
                    string currSupportedLayouts = string.Empty;
                    for (int j = 0; j < currentChannel.Length; j++)
                    {
                        currSupportedLayouts = string.Format("{0}[{1}]", currSupportedLayouts, currentChannel[j]);
                    }

                    // Channels are numbered from 1 in the output. For example, {{1,4},{9}} gives
                    // "Channel: [1] Supports: [[1][4]] Channel: [2] Supports: [[9]] ".
                    layoutinfo = string.Format("{0}Channel: [{1}] Supports: [{2}] ", layoutinfo, i + 1, currSupportedLayouts);
                }
            }

            sb.AppendLine(string.Format("IsDewarpingOnClientPossible: {0} /HasVirtualLines: {1}/PanoramicMode: {2}/IsInForcePasswordMode: {3}/IsClusteredDevice: {4} " +
                                        "/ VideoJetConnectIpAddress: {5} / DeviceId: {6} / SupportedLayouts: {7}",
                                        IsDewarpingOnClientPossible, HasVirtualLines, PanoramicMode, IsInForcePasswordMode, IsClusteredDevice, VideoJetConnectIpAddress, DeviceId, layoutinfo));
            return sb.ToString();
        }
        #endregion

        /// <summary>
        /// Gets the name of the device family.
        /// </summary>
        /// <param name="family">The family.</param>
        /// <returns></returns>
        /// <exception cref="System.NotImplementedException">no resource text for device family  + family.ToString() +  given</exception>
        public static string GetDeviceFamilyName(GenericDeviceFamilyEnum family)
        {
            // Every enum value needs a case here. Any value without one throws rather than
            // returning empty text, so adding a family means adding its resource text.
            switch (family)
            {
                case GenericDeviceFamilyEnum.None:
                    return string.Empty;
                case GenericDeviceFamilyEnum.Family1:
                    return Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities.Resource.FamLegacyDevice;
                case GenericDeviceFamilyEnum.Family2:
                    return Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities.Resource.FamAmbarellaDevice;
                case GenericDeviceFamilyEnum.Family3:
                    return Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities.Resource.FamAmbarellaHdDevice;
                case GenericDeviceFamilyEnum.Vsg:
                    return Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities.Resource.FamVsg;
                default:
                    throw new NotImplementedException("no resource text for device family " + family.ToString() + " given");
            }
        }
    }
}
