/*
 * Holds what one decoder reports about its outputs, inputs, relays, serial ports, audio, layouts
 * and volume control. CanCopyFrom checks a new report against the stored values and answers fail,
 * change or no change; CopyFrom then overwrites the values and sets CapabilitiesChanged. CopyFrom
 * stores each channel's layout codes in sorted order, and SameLayouts sorts only the reported side
 * before comparing. The dataProvider argument is not read by either method.
 */
using System;
using System.Linq;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities
{
    /// <summary>
    /// What one configured decoder can do (153's VcsDecoderDeviceExtensions builds it from the decoder), and, as
    /// EncoderCapabilities does for encoders, whether newly read capabilities change it (CanCopyFrom) and adopting
    /// them (CopyFrom). Written from its callers and EncoderCapabilities.
    /// </summary>
    public class DecoderCapabilities : IDeviceCapabilities
    {
        public DecoderCapabilities(
            int hardwareId,
            string deviceType,
            int numberOfVideoOutputs,
            int numberOfAlarmInputs,
            int numberOfRelays,
            int numberOfAudioInputs,
            int numberOfSerialPorts,
            bool hasAudio,
            int[][] supportedLayouts,
            bool supportsVolumeSetting)
        {
            HardwareId = hardwareId;
            DeviceType = deviceType;
            NumberOfVideoOutputs = numberOfVideoOutputs;
            NumberOfAlarmInputs = numberOfAlarmInputs;
            NumberOfRelays = numberOfRelays;
            NumberOfAudioInputs = numberOfAudioInputs;
            NumberOfSerialPorts = numberOfSerialPorts;
            HasAudio = hasAudio;
            // A null layout array becomes empty, so the Length and Zip calls later never see null.
            SupportedLayouts = supportedLayouts ?? new int[0][];
            SupportsVolumeSetting = supportsVolumeSetting;
        }

        public int HardwareId { get; private set; }
        public string DeviceType { get; private set; }
        public int NumberOfVideoOutputs { get; private set; }
        public int NumberOfAlarmInputs { get; private set; }
        public int NumberOfRelays { get; private set; }
        public int NumberOfAudioInputs { get; private set; }
        public int NumberOfSerialPorts { get; private set; }
        public bool HasAudio { get; private set; }

        /// <summary>The layout codes each channel supports, channels in monitor number order.</summary>
        public int[][] SupportedLayouts { get; private set; }

        public bool SupportsVolumeSetting { get; private set; }

        /// <summary>Set by CopyFrom.</summary>
        public bool CapabilitiesChanged { get; private set; }

        public IDeviceCapabilities Clone()
        {
            // Shallow: the clone shares the layouts array, but CopyFrom assigns a new array
            // instead of changing the old one, so a later CopyFrom on the original leaves the
            // clone unchanged.
            return (IDeviceCapabilities)MemberwiseClone();
        }

        /// <summary>Any device that reports at least one video output belongs to the decoder category.</summary>
        public bool BelongsToSameDeviceCategory(GenericCapabilities capabilities)
        {
            if (capabilities == null)
            {
                throw new ArgumentNullException(nameof(capabilities));
            }
            // Depends only on the report; nothing stored in this instance is consulted.
            return capabilities.NumberOfVideoOutputs > 0;
        }

        /// <summary>A report without decoder capabilities fails; the first difference gives WillChange.</summary>
        public CanCopyFromResult CanCopyFrom(GenericCapabilities capabilities, ICapabilitiesDefaultDataProvider dataProvider)
        {
            if (capabilities == null)
            {
                throw new ArgumentNullException(nameof(capabilities));
            }
            if (!capabilities.HasDecoderCapabilities)
            {
                return CanCopyFromResult.WillFail;
            }
            // DeviceType and HasAudio are not compared, so a report that differs only in its Ctn
            // still gives Nochange.
            if (capabilities.HardwareId != HardwareId
                || capabilities.NumberOfVideoOutputs != NumberOfVideoOutputs
                || capabilities.NumberOfAlarmInputs != NumberOfAlarmInputs
                || capabilities.NumberOfRelays != NumberOfRelays
                || capabilities.NumberOfAudioInputs != NumberOfAudioInputs
                || capabilities.NumberOfSerialPorts != NumberOfSerialPorts
                || capabilities.SupportsVolumeSetting != SupportsVolumeSetting
                || !SameLayouts(capabilities.SupportedLayouts ?? new int[0][], SupportedLayouts))
            {
                return CanCopyFromResult.WillChange;
            }
            return CanCopyFromResult.Nochange;
        }

        /// <summary>Adopts the reported capabilities; the device type keeps its value when the report names none.</summary>
        public void CopyFrom(GenericCapabilities capabilities, ICapabilitiesDefaultDataProvider dataProvider)
        {
            if (capabilities == null)
            {
                throw new ArgumentNullException(nameof(capabilities));
            }
            // Set to true even when the report matches the stored values, and the shown code never
            // clears it.
            CapabilitiesChanged = true;
            HardwareId = capabilities.HardwareId;
            // A null or empty Ctn keeps the current type.
            if (!string.IsNullOrEmpty(capabilities.Ctn))
            {
                DeviceType = capabilities.Ctn;
            }
            NumberOfVideoOutputs = capabilities.NumberOfVideoOutputs;
            NumberOfAlarmInputs = capabilities.NumberOfAlarmInputs;
            NumberOfRelays = capabilities.NumberOfRelays;
            NumberOfAudioInputs = capabilities.NumberOfAudioInputs;
            NumberOfSerialPorts = capabilities.NumberOfSerialPorts;
            // For example, 2 audio inputs give true and 0 give false.
            HasAudio = capabilities.NumberOfAudioInputs != 0;
            // For example, [[3,1],null] is stored as [[1,3],[]]. Null channels become empty, and
            // every channel is sorted.
            SupportedLayouts = (capabilities.SupportedLayouts ?? new int[0][]).Select(l => (l ?? new int[0]).OrderBy(c => c).ToArray()).ToArray();
            SupportsVolumeSetting = capabilities.SupportsVolumeSetting;
        }

        private static bool SameLayouts(int[][] reported, int[][] stored)
        {
            // Zip stops at the shorter array, so the lengths are checked first. Only the reported
            // side is sorted, so a stored {4,1} fails to match a reported {4,1}; after CopyFrom
            // has stored sorted arrays, the same report matches.
            return reported.Length == stored.Length
                && reported.Zip(stored, (r, s) => (r ?? new int[0]).OrderBy(c => c).SequenceEqual(s ?? new int[0])).All(same => same);
        }
    }
}
