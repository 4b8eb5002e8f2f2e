/*
 * Holds the stored capabilities of an encoder device and compares them with a newly reported
 * GenericCapabilities snapshot. The constructor fills the state from configuration values.
 * CanCopyFrom only reads and sorts the incoming data into WillFail, WillChange or Nochange.
 * CopyFrom then overwrites the fields and sets CapabilitiesChanged. Both methods work on the
 * shared CodecPairs and CodecPairsToLines collections, and AreCodecPairsToLinesDifferent compares
 * the per-input codec lists for CanCopyFrom. Clone returns a copy whose collections are
 * independent, so a later CopyFrom on one instance does not alter the other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities
{
    /// <summary>
    /// Properties marked Browsable(false) are hidden from a System.ComponentModel property grid;
    /// the others are grouped and labelled through the localized category and display-name
    /// attributes.
    /// </summary>
    public class EncoderCapabilities : IDeviceCapabilities, ISubDeviceCapabilities, IVideoCodecCapabilities
    {
        #region Private fields
        /// <summary>
        /// Maps a device platform to the display string stored in EncoderPlatform; it is used both
        /// in the constructor and in CopyFrom.
        /// </summary>
        private readonly Func<GenericDevicePlatformEnum, string> encoderPlatformNameProvider;
        #endregion

        #region Ctor
        /// <summary>
        /// Takes every value directly except the derived ones: NumberOfVideoInputs, DeviceFamily
        /// and EncoderPlatform. A null encoderPlatformNameProvider makes the call further down
        /// throw NullReferenceException.
        /// </summary>
        public EncoderCapabilities(
            int hardwareId,
            string deviceType,
            IEnumerable<int> videoInputNumbers,
            int numberOfAlarmInputs,
            int numberOfRelays,
            int numberOfAudioInputs,
            int numberOfSerialPorts,
            bool hasAudio,
            bool isDome,
            GenericDeviceFamilyEnum deviceFamily,
            GenericDevicePlatformEnum platform,
            GenericEncoderPlatformEnum encoderPlatform,
            Func<GenericDevicePlatformEnum, string> encoderPlatformNameProvider,
            bool hasDualRoi,
            GenericPanoramicMode panoramicMode,
            List<CodecPair> codecPairs,
            Dictionary<int, CodecPair> codecToLines,
            Dictionary<int, List<CodecPair>> codecPairsToLines,
            GenericRecordingCapabilityEnum recordingCapability,
            int productId,
            int variantId,
            int bicomId,
            bool usesH265,
            string videoJetConnectIpAddress,
            Guid currentVrmDeviceId,
            Guid vrmDeviceId,
            bool isVrmDevice,
            bool supportUDPEncryption,
            bool hasVsgParent)
        {
            this.encoderPlatformNameProvider = encoderPlatformNameProvider;
            // The collections are copied, so later changes to the caller's list or dictionaries do
            // not reach this instance; null inputs become empty collections.
            CodecPairs = codecPairs != null ? new List<CodecPair>(codecPairs) : new List<CodecPair>();
            CodecToLines = codecToLines != null ? new Dictionary<int, CodecPair>(codecToLines) : new Dictionary<int, CodecPair>();
            CodecPairsToLines = codecPairsToLines != null ? new Dictionary<int, List<CodecPair>>(codecPairsToLines) : new Dictionary<int, List<CodecPair>>();
            CapabilitiesChanged = false;

            HardwareId = hardwareId;
            ProductId = productId;
            VariantId = variantId;
            BicomId = bicomId;
            DeviceType = deviceType;
            // The input numbers are materialised once and the count is taken from them, for
            // example inputs {1, 2, 4} give NumberOfVideoInputs 3.
            VideoInputNumbers = videoInputNumbers?.ToList() ?? new List<int>();
            NumberOfVideoInputs = VideoInputNumbers.Count();
            NumberOfAlarmInputs = numberOfAlarmInputs;
            NumberOfRelays = numberOfRelays;
            NumberOfSerialPorts = numberOfSerialPorts;
            NumberOfAudioInputs = numberOfAudioInputs;
            HasAudio = hasAudio;
            IsDome = isDome;
            PanoramicMode = panoramicMode;
            DeviceFamilyId = deviceFamily;
            // DeviceFamilyId keeps the enum for comparisons in CanCopyFrom, while DeviceFamily
            // holds the name that is shown.
            DeviceFamily = GenericCapabilities.GetDeviceFamilyName(deviceFamily);
            Platform = platform;
            EncoderPlatformId = encoderPlatform;
            // The display name is looked up from the device platform value, not from
            // encoderPlatform.
            EncoderPlatform = this.encoderPlatformNameProvider(platform);
            HasDualRoi = hasDualRoi;
            RecordingCapability = recordingCapability;
            UsesH265 = usesH265;
            VideoJetConnectIpAddress = videoJetConnectIpAddress;
            CurrentVrmDeviceId = currentVrmDeviceId;
            VrmDeviceId = vrmDeviceId;
            IsVrmDevice = isVrmDevice;
            SupportUDPEncryption = supportUDPEncryption;
            HasVsgParent = hasVsgParent;
        }
        #endregion

        #region IDeviceCapabilities Members
        public IDeviceCapabilities Clone()
        {
            // MemberwiseClone is shallow, so the codec list, the dictionaries and the per-line
            // lists are copied for the clone.
            var clone = (EncoderCapabilities)this.MemberwiseClone();
            clone.CodecPairs = new List<CodecPair>(CodecPairs);
            clone.CodecToLines = new Dictionary<int, CodecPair>(CodecToLines);
            // Each per-input list is copied on its own; an entry whose list is null stays null in
            // the clone.
            clone.CodecPairsToLines = CodecPairsToLines.ToDictionary(kv => kv.Key, kv => kv.Value != null ? new List<CodecPair>(kv.Value) : null);
            return clone;
        }

        /// <summary>
        /// Overwrites the state with the reported capabilities. Family, platform and encoder
        /// platform are kept when the report says Unknown. VideoInputNumbers, CodecToLines,
        /// HasDualRoi and the VRM flags are left as they are.
        /// </summary>
        public void CopyFrom(GenericCapabilities capabilities, ICapabilitiesDefaultDataProvider dataProvider)
        {
            if (capabilities == null)
            {
                throw new ArgumentNullException(nameof(capabilities));
            }

            if (dataProvider == null)
            {
                throw new ArgumentNullException(nameof(dataProvider));
            }

            // Set before any field is touched, and never reset by this class, so it stays true
            // after the first copy.
            CapabilitiesChanged = true;

            // An Unknown family in the report keeps the configured family, matching the rule
            // CanCopyFrom applies.
            if (capabilities.DeviceFamily != GenericDeviceFamilyEnum.Unknown)
            {
                DeviceFamilyId = capabilities.DeviceFamily;
                DeviceFamily = GenericCapabilities.GetDeviceFamilyName(capabilities.DeviceFamily);
            }

            if (capabilities.Platform != GenericDevicePlatformEnum.Unknown)
            {
                Platform = capabilities.Platform;
            }

            if (capabilities.EncoderPlatform != GenericEncoderPlatformEnum.Unknown)
            {
                EncoderPlatformId = capabilities.EncoderPlatform;
                EncoderPlatform = encoderPlatformNameProvider.Invoke(capabilities.Platform);
            }

            // VrmDeviceId follows the reported device id, which CanCopyFrom compares against
            // CurrentVrmDeviceId.
            VrmDeviceId = capabilities.DeviceId;
            HardwareId = capabilities.HardwareId;
            ProductId = capabilities.ProductId;
            VariantId = capabilities.VariantId;
            BicomId = capabilities.BicomId;
            DeviceType = capabilities.Ctn;
            NumberOfVideoInputs = capabilities.NumberOfVideoInputs;
            NumberOfAlarmInputs = capabilities.NumberOfAlarmInputs;
            NumberOfRelays = capabilities.NumberOfRelays;
            NumberOfSerialPorts = capabilities.NumberOfSerialPorts;
            NumberOfAudioInputs = capabilities.NumberOfAudioInputs;
            // Audio presence is derived from the count, so 2 audio inputs give true and 0 gives
            // false; the hasAudio value from the constructor is replaced.
            HasAudio = capabilities.NumberOfAudioInputs != 0;
            IsDome = capabilities.IsDome;
            PanoramicMode = capabilities.PanoramicMode;
            IsBilinxDomeProtocol = capabilities.IsBilinxDomeProtocol;
            Codec1 = capabilities.Codec1;
            Codec2 = capabilities.Codec2;
            SupportsHttps443 = capabilities.SupportsHttps;
            SupportUDPEncryption = capabilities.SupportUDPEncryption;
            UsesH265 = capabilities.UsesH265;
            VideoJetConnectIpAddress = capabilities.VideoJetConnectIpAddress;

            // The existing list is cleared and refilled instead of replaced, so code holding a
            // reference to CodecPairs sees the new content; clones made earlier keep their own
            // copies.
            CodecPairs.Clear();
            foreach (var item in capabilities.CodecPairs)
            {
                CodecPairs.Add(item);
            }

            CodecPairsToLines.Clear();
            // Lines above the reported input count are dropped. With 2 inputs and keys {1, 2, 3},
            // only 1 and 2 are copied; keys of 0 or below still pass the filter.
            foreach (var key in capabilities.CodecPairsToLines.Keys.Where(item => item <= capabilities.NumberOfVideoInputs))
            {
                CodecPairsToLines.Add(key, new List<CodecPair>());
                foreach (var item in capabilities.CodecPairsToLines[key])
                {
                    CodecPairsToLines[key].Add(item);
                }
            }

            RecordingCapability = capabilities.RecordingCapability;
        }

        /// <summary>
        /// Any report with at least one video input counts as an encoder; this instance's own
        /// values play no part.
        /// </summary>
        public bool BelongsToSameDeviceCategory(GenericCapabilities capabilities)
        {
            if (capabilities == null)
            {
                throw new ArgumentNullException(nameof(capabilities));
            }

            return capabilities.NumberOfVideoInputs > 0;
        }

        /// <summary>
        /// The checks run in a fixed order and the first one that matches decides the result.
        /// Missing or null codec pairs are WillFail before anything else is compared, and Nochange
        /// is returned only when every comparison passes.
        /// </summary>
        public CanCopyFromResult CanCopyFrom(GenericCapabilities capabilities, ICapabilitiesDefaultDataProvider dataProvider)
        {
            if (capabilities == null)
            {
                throw new ArgumentNullException(nameof(capabilities));
            }

            if (dataProvider == null)
            {
                throw new ArgumentNullException(nameof(dataProvider));
            }

            if (capabilities.CodecPairs.Count == 0)
            {
                return CanCopyFromResult.WillFail;
            }

            if (capabilities.CodecPairs.Any(item => item == null))
            {
                return CanCopyFromResult.WillFail;
            }

            // A different hardware id counts as a change no matter what the other fields say.
            if (capabilities.HardwareId != HardwareId)
            {
                return CanCopyFromResult.WillChange;
            }

            // When the device has a VSG parent, a different video input count alone is not treated
            // as a change.
            if (capabilities.NumberOfVideoInputs != NumberOfVideoInputs && !HasVsgParent)
            {
                return CanCopyFromResult.WillChange;
            }

            if (capabilities.NumberOfAlarmInputs != NumberOfAlarmInputs)
            {
                return CanCopyFromResult.WillChange;
            }

            if (capabilities.NumberOfRelays != NumberOfRelays)
            {
                return CanCopyFromResult.WillChange;
            }

            if (capabilities.NumberOfAudioInputs != NumberOfAudioInputs)
            {
                return CanCopyFromResult.WillChange;
            }

            if (capabilities.NumberOfSerialPorts != NumberOfSerialPorts)
            {
                return CanCopyFromResult.WillChange;
            }

            if (capabilities.IsDome != IsDome)
            {
                return CanCopyFromResult.WillChange;
            }

            if (capabilities.PanoramicMode != PanoramicMode)
            {
                return CanCopyFromResult.WillChange;
            }

            // alter device family only if delivered capabilities has specified one
            // capabilities can have device family not specified for some firmware - in that case keep SDK from configuration
            if (capabilities.DeviceFamily != GenericDeviceFamilyEnum.Unknown && capabilities.DeviceFamily != DeviceFamilyId)
            {
                return CanCopyFromResult.WillChange;
            }

            // alter platform only if delivered capabilities has specified one
            // capabilities can have platform not specified for some firmware - in that case keep SDK from configuration
            if (capabilities.Platform != GenericDevicePlatformEnum.Unknown && capabilities.Platform != Platform)
            {
                return CanCopyFromResult.WillChange;
            }

            // alter encoder platform only if delivered capabilities has specified one
            // capabilities can have platform not specified for some firmware - in that case keep SDK from configuration
            if (capabilities.EncoderPlatform != GenericEncoderPlatformEnum.Unknown && capabilities.EncoderPlatform != EncoderPlatformId)
            {
                return CanCopyFromResult.WillChange;
            }

            // alter recording capability only if delivered capabilities has specified one
            // capabilities can have None if firmware does not supports recording capability - in that case keep SDK from configuration
            if (capabilities.RecordingCapability != GenericRecordingCapabilityEnum.None &&
                capabilities.RecordingCapability != RecordingCapability)
            {
                return CanCopyFromResult.WillChange;
            }

            if (capabilities.SupportUDPEncryption != SupportUDPEncryption)
            {
                return CanCopyFromResult.WillChange;
            }

            // Once the earlier checks pass, a device with dual ROI is always reported as
            // WillChange.
            if (HasDualRoi)
            {
                return CanCopyFromResult.WillChange;
            }

            // With no stored codec pairs, the provider's defaults for the reported hardware id,
            // audio presence and variant are the baseline. For example, a device configured
            // without codec pairs is compared against its hardware defaults rather than counted as
            // changed.
            IList<CodecPair> availableCodecPairs = CodecPairs;
            if (availableCodecPairs.Count == 0 && dataProvider != null)
            {
                availableCodecPairs = dataProvider.GetDefaultCodecPairs(capabilities.HardwareId, capabilities.NumberOfAudioInputs > 0, capabilities.VariantId).ToList();
            }

            // Except in both directions is a set comparison under the value comparer, so order and
            // duplicates are ignored: {A, A, B} and {B, A} count as equal.
            if (capabilities.CodecPairs.Except(availableCodecPairs, new CodecPairValueComparer()).Any() ||
                availableCodecPairs.Except(capabilities.CodecPairs, new CodecPairValueComparer()).Any())
            {
                return CanCopyFromResult.WillChange;
            }

            // The per-line comparison runs only for multi-input devices; with a single input the
            // overall codec list check above is the only codec check.
            if (NumberOfVideoInputs > 1 && AreCodecPairsToLinesDifferent(NumberOfVideoInputs, CodecPairsToLines, capabilities.CodecPairsToLines))
            {
                return CanCopyFromResult.WillChange;
            }

            if (capabilities.UsesH265 != UsesH265)
            {
                return CanCopyFromResult.WillChange;
            }

            if (capabilities.Ctn != DeviceType)
            {
                return CanCopyFromResult.WillChange;
            }

            // The VideoJet Connect address matters only when the hardware supports that speaker
            // and the device is clustered; the address is compared as an exact, case-sensitive
            // string.
            if (dataProvider.SupportsDeviceVideoJetConnectSpeaker(capabilities.HardwareId)
                && capabilities.IsClusteredDevice
                && !string.Equals(capabilities.VideoJetConnectIpAddress, VideoJetConnectIpAddress))
            {
                return CanCopyFromResult.WillChange;
            }

            // For VRM devices, a change is reported only when the current and configured VRM ids
            // agree and the reported device id differs from them.
            if (IsVrmDevice)
            {
                if (CurrentVrmDeviceId == VrmDeviceId && capabilities.DeviceId != VrmDeviceId)
                {
                    return CanCopyFromResult.WillChange;
                }
            }

            return CanCopyFromResult.Nochange;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Walks inputs 1 through numberOfVideoInputs and returns true at the first input whose
        /// codec lists differ; keys outside that range are ignored. On the device side, a missing
        /// key, a null list and an empty list are all treated as no codecs.
        /// </summary>
        private static bool AreCodecPairsToLinesDifferent(
            int numberOfVideoInputs,
            IDictionary<int, List<CodecPair>> deviceCodecPairsToLines,
            IDictionary<int, List<CodecPair>> capabilitiesCodecPairsToLines)
        {
            if (numberOfVideoInputs < 1)
            {
                throw new ArgumentException("number of video inputs less than 1", nameof(numberOfVideoInputs));
            }

            if (deviceCodecPairsToLines == null)
            {
                throw new ArgumentNullException(nameof(deviceCodecPairsToLines));
            }

            if (capabilitiesCodecPairsToLines == null)
            {
                throw new ArgumentNullException(nameof(capabilitiesCodecPairsToLines));
            }

            for (int videoInput = 1; videoInput <= numberOfVideoInputs; videoInput++)
            {
                if (!deviceCodecPairsToLines.ContainsKey(videoInput) || deviceCodecPairsToLines[videoInput] == null ||
                    deviceCodecPairsToLines[videoInput].Count == 0)
                {
                    // The device has no codecs for this input, so any non-empty reported list is a
                    // difference. For example, with 2 inputs, device {1: [A]} and report {1: [A],
                    // 2: [B]}, input 2 returns true.
                    if (capabilitiesCodecPairsToLines.ContainsKey(videoInput) &&
                        capabilitiesCodecPairsToLines[videoInput].Count > 0)
                    {
                        return true;
                    }
                }
                else
                {
                    // The device lists codecs for this input, so a missing, null or empty reported
                    // list is a difference.
                    if (!capabilitiesCodecPairsToLines.ContainsKey(videoInput) ||
                        capabilitiesCodecPairsToLines[videoInput] == null || capabilitiesCodecPairsToLines[videoInput].Count == 0)
                    {
                        return true;
                    }

                    // Both lists are sorted with the default ordering and then compared element by
                    // element, so order does not matter but duplicates do: [A, A, B] differs from
                    // [A, B].
                    if (!deviceCodecPairsToLines[videoInput].OrderBy(item => item)
                        .SequenceEqual(capabilitiesCodecPairsToLines[videoInput].OrderBy(item => item), new CodecPairValueComparer()))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion

        #region Properties
        /// <summary>
        /// NumberOfVideoInputs is computed from this sequence only in the constructor; later
        /// assignments do not update the count.
        /// </summary>
        [Browsable(false)]
        public IEnumerable<int> VideoInputNumbers { get; set; }

        /// <summary>
        /// False after construction and true once CopyFrom has run; Clone carries the current value
        /// over.
        /// </summary>
        [Browsable(false)]
        public bool CapabilitiesChanged { get; private set; }

        [Browsable(false)]
        public int HardwareId { get; private set; }

        [Browsable(false)]
        public int ProductId { get; private set; }

        [Browsable(false)]
        public int VariantId { get; private set; }

        [Browsable(false)]
        public int BicomId { get; private set; }

        /// <summary>
        /// The enum form of DeviceFamily, used for comparisons; the string property is the one
        /// shown.
        /// </summary>
        [Browsable(false)]
        public GenericDeviceFamilyEnum DeviceFamilyId { get; private set; }

        [LocalizedCategory("CategoryDeviceProperties")]
        [LocalizedDisplayName("DeviceType")]
        [ReadOnly(true)]
        public string DeviceType { get; set; }

        [LocalizedCategory("CategorySubDevices")]
        [LocalizedDisplayName("NumberOfVideoInputs")]
        public int NumberOfVideoInputs { get; private set; }

        [LocalizedCategory("CategorySubDevices")]
        [LocalizedDisplayName("NumberOfAlarmInputs")]
        public int NumberOfAlarmInputs { get; private set; }

        [LocalizedCategory("CategorySubDevices")]
        [LocalizedDisplayName("NumberOfRelays")]
        public int NumberOfRelays { get; private set; }

        [LocalizedCategory("CategorySubDevices")]
        [LocalizedDisplayName("NumberOfSerialPorts")]
        public int NumberOfSerialPorts { get; private set; }

        [LocalizedCategory("CategorySubDevices")]
        [LocalizedDisplayName("NumberOfAudioInputs")]
        public int NumberOfAudioInputs { get; private set; }

        [LocalizedCategory("CategoryDeviceProperties")]
        [LocalizedDisplayName("Audio")]
        public bool HasAudio { get; private set; }

        [LocalizedCategory("CategoryDeviceProperties")]
        [LocalizedDisplayName("Dome")]
        public bool IsDome { get; private set; }

        [Browsable(false)]
        public GenericPanoramicMode PanoramicMode { get; private set; }

        /// <summary>
        /// Assigned only by CopyFrom or from outside, so it is false after construction.
        /// </summary>
        [Browsable(false)]
        public bool IsBilinxDomeProtocol { get; set; }

        [LocalizedCategory("CategoryDeviceProperties")]
        [LocalizedDisplayName("DeviceFamily")]
        public string DeviceFamily { get; private set; }

        /// <summary>
        /// Codec1 and Codec2 are set only by CopyFrom and are 0 until then.
        /// </summary>
        [Browsable(false)]
        public uint Codec1 { get; private set; }

        [Browsable(false)]
        public uint Codec2 { get; private set; }

        /// <summary>
        /// Filled only from the constructor argument; CopyFrom leaves it unchanged and Clone copies
        /// the dictionary.
        /// </summary>
        [Browsable(false)]
        public IDictionary<int, CodecPair> CodecToLines { get; private set; }

        [Browsable(false)]
        public IList<CodecPair> CodecPairs { get; private set; }

        /// <summary>
        /// Keyed by video input number. CopyFrom keeps only keys up to the reported input count,
        /// and AreCodecPairsToLinesDifferent reads it.
        /// </summary>
        [Browsable(false)]
        public IDictionary<int, List<CodecPair>> CodecPairsToLines { get; private set; }

        [Browsable(false)]
        public GenericDevicePlatformEnum Platform { get; private set; }

        /// <summary>
        /// Enum form of the encoder platform, compared in CanCopyFrom; EncoderPlatform holds the
        /// provider's display string.
        /// </summary>
        [Browsable(false)]
        public GenericEncoderPlatformEnum EncoderPlatformId { get; private set; }

        [LocalizedCategory("CategoryDeviceProperties")]
        [LocalizedDisplayName("EncoderPlatform")]
        public string EncoderPlatform { get; private set; }

        /// <summary>
        /// Set only by the constructor, and it makes every otherwise matching CanCopyFrom call
        /// return WillChange.
        /// </summary>
        private bool HasDualRoi { get; set; }

        [Browsable(false)]
        public GenericRecordingCapabilityEnum RecordingCapability { get; private set; }

        /// <summary>
        /// Taken from the report's SupportsHttps flag in CopyFrom and false until then.
        /// </summary>
        [Browsable(false)]
        public bool SupportsHttps443 { get; private set; }

        [LocalizedCategory("CategoryDeviceProperties")]
        [LocalizedDisplayName("SupportUDPEncryption")]
        public bool SupportUDPEncryption { get; private set; }

        [LocalizedCategory("CategoryDeviceProperties")]
        [LocalizedDisplayName("UsesH265")]
        public bool UsesH265 { get; private set; }

        [LocalizedCategory("CategoryDeviceProperties")]
        [LocalizedDisplayName("VideoJetConnectIpAddress")]
        [Browsable(true)]
        public string VideoJetConnectIpAddress { get; private set; }

        /// <summary>
        /// Compared with VrmDeviceId in CanCopyFrom to decide whether a different reported device
        /// id counts as a change.
        /// </summary>
        [Browsable(false)]
        public Guid CurrentVrmDeviceId { get; set; }

        [Browsable(false)]
        public Guid VrmDeviceId { get; set; }

        /// <summary>
        /// Getter-only, so it is fixed at construction; MemberwiseClone copies the backing field
        /// into clones.
        /// </summary>
        [Browsable(false)]
        public bool IsVrmDevice { get; }

        /// <summary>
        /// Fixed at construction; when true, CanCopyFrom ignores a difference in the number of
        /// video inputs.
        /// </summary>
        [Browsable(false)]
        public bool HasVsgParent { get; }

        #endregion
    }
}
