/*
 * Collects what is learned about one device over RCPP: identity, endpoint counts, codecs, cross
 * dependencies, layouts, platform, storage and password state, plus a record of how the calls
 * went. Call outcomes are kept two ways: AddCall bumps plain success and failure counters, while
 * AddStageCall stores the latest result per call name and stage in CallResult. The three stage
 * result properties fold CallResult per stage, and DebugInfo reads them along with every other
 * value to build a multi-line log text. StageKey gives CallResult the value equality it needs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;

namespace Ixdalin.Vms.Frontend.Shared.RcppCapabilities
{
    public class RcppDeviceCapabilities
    {
        public RcppDeviceCapabilities(string protocol, string ipAddress, string password)
        {
            this.Protocol = protocol;
            this.IpAddress = ipAddress;
            this.Password = password;

            // Collections start empty rather than null. Device family starts as LegacyDevice and
            // recording capability as Unknown, and both keep those values unless a caller assigns
            // something else.
            this.CurrentCodecsToLine = new List<RcppCodecPair>();
            this.CrossDependencies = new List<RcppCodecPair>();

            this.DeviceFamily = GenericDeviceFamilyEnum.LegacyDevice;
            this.CallResult = new Dictionary<StageKey, bool>();

            this.SupportedLayouts = new Dictionary<int, int[]>();

            this.RecordingCapability = GenericRecordingCapabilityEnum.Unknown;
        }

        public int SuccessfulCalls { get; set; }
        public int FailedCalls { get; set; }

        /// <summary>
        /// Holds at most one entry per name and stage pair, because AddStageCall overwrites an
        /// existing key instead of adding a second one.
        /// </summary>
        public Dictionary<StageKey, bool> CallResult { get; private set; }

        /// <summary>
        /// Keeps only the latest outcome. For example, recording ("x", Encoder, false) and then
        /// ("x", Encoder, true) leaves true. This works only because StageKey compares by value, so
        /// a newly built key finds the earlier entry.
        /// </summary>
        public void AddStageCall(string name, ResultStageEnum stage, bool success)
        {
            var key = new StageKey(name, stage);

            if (!CallResult.ContainsKey(key))
            {
                CallResult.Add(key, success);
            }
            else
            {
                CallResult[key] = success;
            }
        }

        /// <summary>
        /// Increments exactly one of the two counters per call. It does not touch CallResult, so
        /// these totals and the stage results are tracked separately.
        /// </summary>
        public void AddCall(bool success)
        {
            if (success)
            {
                SuccessfulCalls += 1;
                return;
            }

            FailedCalls += 1;
        }

        /// <summary>
        /// True when every Decoder-stage entry succeeded. With no Decoder entries, All returns
        /// true, so a stage with nothing recorded reads as successful. The Encoder and Codecs
        /// properties below follow the same rule.
        /// </summary>
        public bool DecoderCallResult => CallResult.Where(item => item.Key.Stage == ResultStageEnum.Decoder).All(item => item.Value);

        public bool EncoderCallResult => CallResult.Where(item => item.Key.Stage == ResultStageEnum.Encoder).All(item => item.Value);

        public bool CodecsCallResult => CallResult.Where(item => item.Key.Stage == ResultStageEnum.Codecs).All(item => item.Value);


        public string Protocol { get; set; }

        public bool SupportHttps { get; set; }

        public bool SupportVolumeSetting { get; set; }

        public string IpAddress { get; set; }

        public string Password { get; set; }

        public int Hwid { get; set; }

        public string Ctn { get; set; }

        public int NumberOfStreams { get; set; }

        public int NumberOfVideoIn { get; set; }

        public int NumberOfVideoOut { get; set; }

        public int NumberOfAudioIn { get; set; }

        public int NumberOfAudioOut { get; set; }

        public int NumberOfInputs { get; set; }

        public int NumberOfRelays { get; set; }

        public int NumberOfSerialPorts { get; set; }

        public bool UsesH265 { get; set; }

        public bool IsPtzCamera { get; set; }

        public bool IsPtzControllerAvailable { get; set; }

        public GenericDevicePlatformEnum Platform { get; set; }

        /// <summary>
        /// May be null. DebugInfo prints "null" for both streams in that case.
        /// </summary>
        public RcppCodecPair CurrentCodecs { get; set; }

        public List<RcppCodecPair> CurrentCodecsToLine { get; set; }

        /// <summary>
        /// The setter is private, so callers can change the list's contents but never replace the
        /// list itself.
        /// </summary>
        public List<RcppCodecPair> CrossDependencies { get; private set; }

        public GenericDeviceFamilyEnum DeviceFamily { get; set; }

        /// <summary>
        /// Maps a channel number to its layout identifiers, as shown in DebugInfo's "Channel: n
        /// Supports: ..." lines.
        /// </summary>
        public Dictionary<int, int[]> SupportedLayouts { get; private set; }

        public bool IsDewarpingOnClientPossible { get; set; }

        public bool SupportUDPEncryption { get; set; }

        public bool HasVirtualLines { get; set; }

        public GenericPanoramicMode PanoramicMode { get; set; }

        public bool IsInForcePasswordMode { get; set; }

        public GenericRecordingCapabilityEnum RecordingCapability { get; set; }

        public bool HasLocalStorage { get; set; }

        public int VariantId { get; set; }

        public int ProductId { get; set; }

        public int BicomId { get; set; }

        public Version SoftwareVersion { get; set; }

        public bool IsClusteredDevice { get; set; }

        public IPAddress VideoJetConnectIpAddress { get; set; }


        public Guid DeviceId { get; set; }

        /// <summary>
        /// Builds the text again on each read, which also reevaluates the three stage results over
        /// CallResult. The sections always appear in the same fixed order.
        /// </summary>
        public string DebugInfo
        {
            get
            {
                var debugInfo = new StringBuilder();
                debugInfo.AppendLine($"IpAddress: {IpAddress}/EncoderCallResult: {EncoderCallResult}/DecoderCallResult: {DecoderCallResult}/CodecsCallResult: {CodecsCallResult}");
                // Hwid is written as uppercase hexadecimal after the prefix "0X", so 497 prints as
                // "0X1F1".
                debugInfo.AppendLine($"Hwid: 0X{Hwid:X}" +
                                     $"/Ctn: {Ctn}" +
                                     $"/No.Streams: {NumberOfStreams}" +
                                     $"/No.VideoIn: {NumberOfVideoIn}" +
                                     $"/No.VideoOut: {NumberOfVideoOut}" +
                                     $"/No.AudioIn: {NumberOfAudioIn}" +
                                     $"/No.AudioOut: {NumberOfAudioOut}");
                debugInfo.AppendLine($"No.Inputs: {NumberOfInputs}" +
                                     $"/No.Relays: {NumberOfRelays}" +
                                     $"/No.SerialPorts: {NumberOfSerialPorts}" +
                                     $"/IsPtzCam: {IsPtzCamera}" +
                                     $"/IsPtzControllerAvail: {IsPtzControllerAvailable}" +
                                     $"/GenericDevicePlatform: {Platform}" +
                                     $"/RcppDeviceFamily: {DeviceFamily}");
                debugInfo.AppendLine($"RecordingCapability: {RecordingCapability}" +
                                     $"/HasLocalStorage: {HasLocalStorage}" +
                                     $"/VariantId: {VariantId}" +
                                     $"/ProductId: {ProductId}" +
                                     $"/BicomId: {BicomId}" +
                                     $"/SoftwareVersion: {SoftwareVersion}" +
                                     $"/VideoJetConnectIpAddress: {VideoJetConnectIpAddress}");
                // Uses the invariant culture for the codec numbers and a null check on
                // CurrentCodecs, so a missing codec pair prints "null" and does not throw.
                debugInfo.AppendLine($"CurrCodecStream1: {(CurrentCodecs != null ? CurrentCodecs.CodecStream1.ToString(CultureInfo.InvariantCulture) : "null")}" +
                                     $"/CurrCodecStream2: {(CurrentCodecs != null ? CurrentCodecs.CodecStream2.ToString(CultureInfo.InvariantCulture) : "null")}");

                // Cross dependencies are built in a separate builder and added as one block. Only
                // the two stream values of each pair are printed, not the video line.
                var cDebugInfo = new StringBuilder();
                cDebugInfo.AppendLine("   CrossDependencies a.k.a CodecPairs: ");
                if (CrossDependencies != null)
                {
                    foreach (var item in CrossDependencies)
                    {
                        cDebugInfo.AppendLine($"      CodecStream1: {item.CodecStream1} CodecStream2: {item.CodecStream2}");
                    }
                }
                else
                {
                    cDebugInfo.Append("null");
                }
                debugInfo.AppendLine(cDebugInfo.ToString());

                debugInfo.Append("   SupportedLayouts: ");
                if (SupportedLayouts != null)
                {
                    foreach (var item in SupportedLayouts)
                    {
                        // Each channel's layout ids are joined with commas. For example, channel 0
                        // with [1, 4] gives "Channel: 0 Supports: 1, 4".
                        var sDebugInfo = string.Join(", ", item.Value);
                        debugInfo.AppendLine($"      Channel: {item.Key} Supports: {sDebugInfo}");
                    }
                }
                else
                {
                    debugInfo.Append("null");
                }
                debugInfo.AppendLine($"IsDewarpingOnClientPossible: {IsDewarpingOnClientPossible}" +
                                     $"/HasVirtualLines: {HasVirtualLines}" +
                                     $"/PanoramicMode: {PanoramicMode}" +
                                     $"/IsInForcePasswordMode: {IsInForcePasswordMode}" +
                                     $"/IsClusteredDevice: {IsClusteredDevice}" +
                                     $"/DeviceId: {DeviceId}");
                return debugInfo.ToString();
            }
        }

        /// <summary>
        /// A dictionary key made of a call name and a stage. It uses value equality, so two keys
        /// built separately with the same name and stage map to the same CallResult slot.
        /// </summary>
        public class StageKey
        {
            public StageKey(string name, ResultStageEnum stage)
            {
                Name = name;
                Stage = stage;
            }

            public string Name { get; }

            public ResultStageEnum Stage { get; }

            protected bool Equals(StageKey other)
            {
                // The static string.Equals compares ordinally and treats two null names as equal,
                // so a null Name cannot throw here.
                return string.Equals(Name, other.Name) && Stage == other.Stage;
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj))
                {
                    return false;
                }

                if (ReferenceEquals(this, obj))
                {
                    return true;
                }

                // Requires the exact runtime type, so an instance of a derived type never equals a
                // plain StageKey, even with the same name and stage.
                if (obj.GetType() != this.GetType())
                {
                    return false;
                }

                return Equals((StageKey)obj);
            }

            public override int GetHashCode()
            {
                // The hash is the name's hash times 397, XORed with the stage value. A null name
                // contributes 0. Unchecked lets the multiplication wrap instead of throwing in a
                // checked build. Keys that are equal always get equal hashes.
                unchecked
                {
                    return ((Name != null ? Name.GetHashCode() : 0) * 397) ^ (int)Stage;
                }
            }
        }
    }
}
