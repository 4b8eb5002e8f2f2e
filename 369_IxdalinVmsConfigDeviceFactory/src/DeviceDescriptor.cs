using System;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;

namespace Ixdalin.Vms.Config.DeviceFactory
{
    /// <summary>
    /// A VCS device type as the device factory's table keys it: hardware type, audio and variant (cpu type). Two
    /// descriptors with the same three values are equal. Written from its callers (036, 099, 120, 128, 134, 137, 153, 168).
    /// </summary>
    public class DeviceDescriptor : IEquatable<DeviceDescriptor>
    {
        public DeviceDescriptor(int hardwareType, bool hasAudio, int cpuType)
        {
            HardwareType = hardwareType;
            HasAudio = hasAudio;
            VariantId = cpuType;
        }

        public int HardwareType { get; }

        public bool HasAudio { get; }

        public int VariantId { get; }

        /// <summary>The descriptor of the type a device reports in its read capabilities (audio: any audio input).</summary>
        public static DeviceDescriptor FromCapabilities(GenericCapabilities capabilities)
        {
            return new DeviceDescriptor(capabilities.HardwareId, capabilities.NumberOfAudioInputs > 0, capabilities.VariantId);
        }

        /// <summary>The type's name from the device factory's table; empty for a type the table does not hold.</summary>
        public override string ToString()
        {
            return VcsDeviceFactory.Instance.GetDeviceType(HardwareType, HasAudio, VariantId, out _);
        }

        public bool Equals(DeviceDescriptor other)
        {
            return !(other is null) && HardwareType == other.HardwareType && HasAudio == other.HasAudio && VariantId == other.VariantId;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DeviceDescriptor);
        }

        public override int GetHashCode()
        {
            return (HardwareType * 397) ^ (VariantId * 31) ^ (HasAudio ? 1 : 0);
        }

        public static bool operator ==(DeviceDescriptor left, DeviceDescriptor right)
        {
            return left is null ? right is null : left.Equals(right);
        }

        public static bool operator !=(DeviceDescriptor left, DeviceDescriptor right)
        {
            return !(left == right);
        }
    }

    /// <summary>
    /// The unknown device type (hardware type 0, the SDK's dteUnknown, shown as "Unknown"). It heads the encoder
    /// and decoder type lists; the add dialogs leave it out of their choices.
    /// </summary>
    public static class UnknownDevice
    {
        public static readonly DeviceDescriptor Descriptor = new DeviceDescriptor(0, false, 0);
    }

    /// <summary>What a capabilities read asks a device for: the full encoder properties (Device), the decoder's
    /// layouts as well (Decoder), or the scan's reduced sets.</summary>
    public enum ReadingScope
    {
        Device,
        Decoder,
        NoCameraDevice,
        All
    }

    /// <summary>The names given to a new device's video inputs (or decoder outputs), alarm inputs, relays and audio
    /// channels; a null array or a missing entry keeps the factory's default name.</summary>
    public class DisplayNames
    {
        public DisplayNames(string[] videoNames, string[] inputNames, string[] relayNames, string[] audioNames)
        {
            VideoNames = videoNames;
            InputNames = inputNames;
            RelayNames = relayNames;
            AudioNames = audioNames;
        }

        public string[] VideoNames { get; }

        public string[] InputNames { get; }

        public string[] RelayNames { get; }

        public string[] AudioNames { get; }

        internal static string Get(string[] names, int index, string defaultName)
        {
            return names != null && index < names.Length && !string.IsNullOrEmpty(names[index]) ? names[index] : defaultName;
        }
    }

    /// <summary>What a new encoder is created with besides its type.</summary>
    public class DeviceFactoryParam
    {
        public string DisplayName { get; set; }

        public DisplayNames DisplayNames { get; set; }

        public string IpAddress { get; set; }

        public string ProgId { get; set; }
    }

    /// <summary>The default configuration of an encoder type: what a device of the type is created with and what
    /// fills in for values a device does not report.</summary>
    public class VcsDeviceConfiguration
    {
        public int NumberOfVideoInputs { get; set; }

        public int NumberOfStreams { get; set; }

        public int NumberOfAlarmInputs { get; set; }

        public int NumberOfRelays { get; set; }

        public int NumberOfSerialPorts { get; set; }

        public int NumberOfAudioInputs { get; set; }

        public bool IsDome { get; set; }

        /// <summary>The codec profile name (VcsVideoCodecProfileNew) of the second stream; null when the type has none.</summary>
        public string VideoStreamCodec2 { get; set; }
    }
}
