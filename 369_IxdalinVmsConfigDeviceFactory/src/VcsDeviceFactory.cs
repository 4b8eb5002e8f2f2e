using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Config.DeviceFactory
{
    /// <summary>
    /// The config client's factory of VCS devices and its device-type table. The table holds the classic types the
    /// files name: each hardware type number with its SDK name and shown name (248's VideoSDKPackage upgrade steps 2
    /// and 3: the encoder types, and the five that also decode) and its platform (224's device type to platform map).
    /// The files give no type's inputs or codecs, so each type has the defaults of a new encoder (224's
    /// UpgradeVsgVcsDataObjects: one camera per video input, two streams, codec 65537 on both) with one video input
    /// and no codec pairs of its own. A type not in the table is a generic (non-classic) device, described by the
    /// capabilities read from it.
    /// </summary>
    public partial class VcsDeviceFactory : ICapabilitiesDefaultDataProvider
    {
        private const int NewEncoderStreams = 2;
        private const int NewEncoderCodec = 65537;
        private const string DefaultProgId = "GCA.VIP.DeviceProxy";

        private static readonly DeviceType[] Table =
        {
            new DeviceType(0x00, "dteUnknown", "Unknown", DevicePlatformEnum.Cpp3, true, true),
            new DeviceType(0x01, "dteVIPX1", "VIP X1", DevicePlatformEnum.Cpp3, true, false),
            new DeviceType(0x02, "dteVIPX2", "VIP X2", DevicePlatformEnum.Cpp3, true, false),
            new DeviceType(0x03, "dteVIPXD", "VIP XD", DevicePlatformEnum.Cpp3, true, true),
            new DeviceType(0x05, "dteVideoJetX10", "VideoJet X10", DevicePlatformEnum.Cpp3, true, false),
            new DeviceType(0x06, "dteVideoJetX20", "VideoJet X20", DevicePlatformEnum.Cpp3, true, false),
            new DeviceType(0x07, "dteVideoJetX40", "VideoJet X40", DevicePlatformEnum.Cpp3, true, false),
            new DeviceType(0x0D, "dteDinionIP", "Dinion-IP", DevicePlatformEnum.Cpp3, true, false),
            new DeviceType(0x0E, "dteG4AutoDomeIP", "Gen4 Auto Dome", DevicePlatformEnum.Cpp3, true, false),
            new DeviceType(0x0F, "dteVIP1600", "VIP X1600", DevicePlatformEnum.Cpp3, true, false),
            new DeviceType(0x11, "dteFlexiDomeIP", "FlexiDome-IP", DevicePlatformEnum.Cpp3, true, false),
            new DeviceType(0x13, "dteVIP1600XF", "VIP 1600 XF", DevicePlatformEnum.Cpp3, true, true),
            new DeviceType(0x15, "dteVIP1600XFM4", "VIP X1600-XFM4", DevicePlatformEnum.Cpp5, true, false),
            new DeviceType(0x102, "dteVideoJet8000", "VideoJet 8000/V8", DevicePlatformEnum.Cpp3, true, false),
            new DeviceType(0x103, "dteVIP10", "VIP 10", DevicePlatformEnum.Cpp3, true, true),
            new DeviceType(0x104, "dteVIP1000", "VIP 1000", DevicePlatformEnum.Cpp3, true, false),
            new DeviceType(0x109, "dteVideoJet1000", "VideoJet 1000", DevicePlatformEnum.Cpp3, true, true),
            new DeviceType(0x10A, "dteVideoJet100", "VideoJet 100", DevicePlatformEnum.Cpp3, true, false),
            new DeviceType(0x10B, "dteVideoJet10", "VideoJet 10", DevicePlatformEnum.Cpp3, true, true),
            new DeviceType(0x10C, "dteVideoJet8008", "VideoJet 8008/V8x8", DevicePlatformEnum.Cpp3, true, false),
            new DeviceType(0x10D, "dteVideoJet8004", "VideoJet 8004/V8x4", DevicePlatformEnum.Cpp3, true, false),
        };

        private int suspended;
        private readonly List<DeviceDataObject> createdWhileSuspended = new List<DeviceDataObject>();

        public static VcsDeviceFactory Instance { get; } = new VcsDeviceFactory();

        /// <summary>Raised for each device the factory creates (held back while notification is suspended).</summary>
        public event Action<DeviceDataObject> OnDeviceCreated;

        /// <summary>The encoder types offered when adding an encoder, the unknown type first.</summary>
        public IEnumerable<DeviceDescriptor> ListedEncoderTypesList => Table.Where(t => t.IsEncoder).Select(t => t.Descriptor);

        /// <summary>The decoder types offered when adding a decoder, the unknown type first.</summary>
        public IEnumerable<DeviceDescriptor> DecoderTypesList => Table.Where(t => t.IsDecoder).Select(t => t.Descriptor);

        public bool IsKnownType(int hardwareType, bool hasAudio, int variantId)
        {
            return Find(hardwareType, variantId) != null;
        }

        /// <summary>The variant the table holds for a hardware type; false when the type is not in it.</summary>
        public bool GetVariantId(int hardwareType, bool hasAudio, out int variantId)
        {
            var type = Table.FirstOrDefault(t => t.Descriptor.HardwareType == hardwareType);
            variantId = type?.Descriptor.VariantId ?? 0;
            return type != null;
        }

        /// <summary>The shown name of a type ("" when the table does not hold it); isClassicDevice tells whether it does.</summary>
        public string GetDeviceType(int hardwareType, bool hasAudio, int variantId, out bool isClassicDevice)
        {
            var type = Find(hardwareType, variantId);
            isClassicDevice = type != null;
            return type?.Name ?? string.Empty;
        }

        public VcsDeviceConfiguration GetDefaultVcsEncoderConfiguration(DeviceDescriptor descriptor)
        {
            return new VcsDeviceConfiguration
            {
                NumberOfVideoInputs = 1,
                NumberOfStreams = NewEncoderStreams,
                NumberOfAudioInputs = descriptor.HasAudio ? 1 : 0,
                VideoStreamCodec2 = ((VcsVideoCodecProfileNew)NewEncoderCodec).ToString()
            };
        }

        public int GetNumberOfVideoInputs(DeviceDescriptor descriptor, out bool serviceFeaturesOnly)
        {
            serviceFeaturesOnly = false;
            return Find(descriptor.HardwareType, descriptor.VariantId) == null ? 0 : GetDefaultVcsEncoderConfiguration(descriptor).NumberOfVideoInputs;
        }

        /// <summary>A classic decoder has one channel (224's VcsPackage gives each decoder channel number 1).</summary>
        public int GetNumberOfDecoderChannels(DeviceDescriptor descriptor)
        {
            var type = Find(descriptor.HardwareType, descriptor.VariantId);
            return type != null && type.IsDecoder ? 1 : 0;
        }

        public IEnumerable<CodecPair> GetDefaultCodecPairs(int hardwareId, bool hasAudio, int variantId)
        {
            return Enumerable.Empty<CodecPair>();
        }

        public bool SupportsDeviceVideoJetConnectSpeaker(int hardwareId)
        {
            return false;
        }

        /// <summary>
        /// A new encoder of a table type: the values of a new encoder, the type's names and platform, one camera per
        /// video input (numbered from 1, named from the given names or "Camera n (address)") and an audio channel
        /// when the type has audio. Null for a type the table does not hold.
        /// </summary>
        public EncoderDeviceDataObject CreateEncoder(DeviceDescriptor descriptor, DeviceFactoryParam param)
        {
            var type = Find(descriptor.HardwareType, descriptor.VariantId);
            if (type == null)
            {
                return null;
            }

            var configuration = GetDefaultVcsEncoderConfiguration(descriptor);
            var encoder = new VcsEncoderDeviceDataObject
            {
                ProgId = string.IsNullOrEmpty(param.ProgId) ? DefaultProgId : param.ProgId,
                DeviceType = type.Descriptor.HardwareType,
                VariantId = type.Descriptor.VariantId,
                NetworkAddress = param.IpAddress,
                DisplayName = string.IsNullOrEmpty(param.DisplayName) ? param.IpAddress : param.DisplayName,
                NumEncoderStreams = configuration.NumberOfStreams,
                VsdkDeviceTypeName = type.VsdkName,
                VrmDeviceType = type.Name,
                FriendlyName = type.Name,
                Platform = type.Platform,
                EncoderFamily = ChipSet.Unknown,
                IsDomeCamera = configuration.IsDome,
                ConfigurationMode = VcsDeviceConfigurationModeEnum.Normal,
                DualRecordingCapability = DualRecordingCapabilityEnum.NotSupported,
                DefaultCodec1 = NewEncoderCodec,
                DefaultCodec2 = NewEncoderCodec,
            };
            for (int input = 1; input <= configuration.NumberOfVideoInputs; input++)
            {
                var camera = new VcsCameraDataObject(encoder)
                {
                    VideoInputNumber = input,
                    DisplayName = DisplayNames.Get(param.DisplayNames?.VideoNames, input - 1, string.Format("Camera {0} ({1})", input, param.IpAddress))
                };
                camera.SetVideoStreamCodec1(NewEncoderCodec);
                camera.SetVideoStreamCodec2(configuration.NumberOfStreams > 1 ? NewEncoderCodec : (int)VcsVideoCodecProfileNew.VcsCodecNone);
                encoder.Cameras.Add(camera);
            }
            for (int audio = 0; audio < configuration.NumberOfAudioInputs; audio++)
            {
                encoder.AudioDevices.Add(new VcsAudioDataObject { DisplayName = DisplayNames.Get(param.DisplayNames?.AudioNames, audio, string.Format("Audio {0} ({1})", audio + 1, param.IpAddress)) });
            }
            RaiseCreated(encoder);
            return encoder;
        }

        /// <summary>
        /// A new decoder of a classic table type that decodes (125's scan): its type name, one channel per decoder
        /// channel of the type, named from the given names or like the decoder, and an audio channel when it has audio.
        /// Null for a type the table does not hold as a decoder.
        /// </summary>
        public DecoderDeviceDataObject CreateDecoder(DeviceDescriptor descriptor, string progId, string networkAddress, string displayName, DisplayNames displayNames)
        {
            var type = Find(descriptor.HardwareType, descriptor.VariantId);
            if (type == null || !type.IsDecoder)
            {
                return null;
            }
            var decoder = new VcsDecoderDeviceDataObject { ProgId = string.IsNullOrEmpty(progId) ? DefaultProgId : progId, VsdkDeviceTypeName = type.VsdkName };
            var name = string.IsNullOrEmpty(displayName) ? networkAddress : displayName;
            ChangeDecoder(decoder, name, networkAddress, decoder.UserName, decoder.Password,
                new DecoderCapabilities(type.Descriptor.HardwareType, type.Name, GetNumberOfDecoderChannels(descriptor), 0, 0,
                    descriptor.HasAudio ? 1 : 0, 0, descriptor.HasAudio, null, false));
            foreach (VcsDecoderChannelDataObject channel in decoder.DecoderChannels)
            {
                channel.DisplayName = DisplayNames.Get(displayNames?.VideoNames, channel.MonitorNumber - 1, name);
            }
            RaiseCreated(decoder);
            return decoder;
        }

        /// <summary>A new BVIP encoder of a table type as the scan wizard (045) makes it; null for a type the table does
        /// not hold.</summary>
        public EncoderDeviceDataObject CreateBvipEncoder(string networkAddress, string displayName, int deviceType, bool hasAudio, int variantId,
            string url, GenericCapabilities capabilities, int numVideoInputs)
        {
            return CreateEncoder(new DeviceDescriptor(deviceType, hasAudio, variantId), new DeviceFactoryParam { IpAddress = networkAddress, DisplayName = displayName });
        }

        /// <summary>A new decoder as the scan wizard (045) makes it: of its table type, or described by the capabilities
        /// read from it when the table does not hold the type.</summary>
        public DecoderDeviceDataObject CreateDecoder(string networkAddress, string displayName, DeviceDescriptor descriptor, GenericCapabilities capabilities)
        {
            if (capabilities != null && !IsKnownType(descriptor.HardwareType, descriptor.HasAudio, descriptor.VariantId))
            {
                return CreateGenericDecoder(networkAddress, displayName, capabilities);
            }

            return CreateDecoder(descriptor, null, networkAddress, displayName, null);
        }

        /// <summary>A new decoder of a generic (non-classic) type, described by the capabilities read from it.</summary>
        public VcsDecoderDeviceDataObject CreateGenericDecoder(string networkAddress, string displayName, GenericCapabilities capabilities)
        {
            var decoder = new VcsDecoderDeviceDataObject
            {
                ProgId = string.IsNullOrEmpty(capabilities.ProgId) ? DefaultProgId : capabilities.ProgId,
                VsdkDeviceTypeName = capabilities.VsdkDeviceType
            };
            ChangeDecoder(decoder, string.IsNullOrEmpty(displayName) ? networkAddress : displayName, networkAddress, decoder.UserName, decoder.Password,
                new DecoderCapabilities(capabilities.HardwareId, capabilities.VrmDeviceType, capabilities.NumberOfVideoOutputs,
                    capabilities.NumberOfAlarmInputs, capabilities.NumberOfRelays, capabilities.NumberOfAudioInputs,
                    capabilities.NumberOfSerialPorts, capabilities.NumberOfAudioInputs > 0, capabilities.SupportedLayouts,
                    capabilities.SupportsVolumeSetting));
            RaiseCreated(decoder);
            return decoder;
        }

        /// <summary>
        /// Gives a configured decoder new name, address, credentials and the capabilities read from it: its type and
        /// volume setting, one channel per video output (numbered from 1; a new channel is named like the decoder, as
        /// 224's VcsPackage names its first one) supporting the read layouts (a layout kept keeps its configured flag,
        /// a new one is configured), and as many alarm inputs, relays, audio channels and serial ports as it reports.
        /// </summary>
        public void ChangeDecoder(VcsDecoderDeviceDataObject decoder, string displayName, string networkAddress, string userName, string password, DecoderCapabilities capabilities)
        {
            decoder.DisplayName = displayName;
            decoder.NetworkAddress = networkAddress;
            decoder.UserName = userName;
            decoder.Password = password;
            decoder.DeviceType = capabilities.HardwareId;
            decoder.FriendlyName = capabilities.DeviceType;
            decoder.SupportsVolumeSetting = capabilities.SupportsVolumeSetting;

            Resize(decoder.DecoderChannels, capabilities.NumberOfVideoOutputs, c => ((VcsDecoderChannelDataObject)c).MonitorNumber,
                n => new VcsDecoderChannelDataObject { MonitorNumber = n, Parent = decoder, DisplayName = displayName });
            foreach (VcsDecoderChannelDataObject channel in decoder.DecoderChannels.Cast<VcsDecoderChannelDataObject>().ToList())
            {
                var codes = channel.MonitorNumber <= capabilities.SupportedLayouts.Length ? capabilities.SupportedLayouts[channel.MonitorNumber - 1] ?? new int[0] : new int[0];
                foreach (var layout in channel.SupportedLayouts.Cast<DecoderLayoutDataObject>().Where(l => !codes.Contains(l.LayoutCode)).ToList())
                {
                    channel.SupportedLayouts.Remove(layout);
                }
                foreach (var code in codes.Where(c => !channel.SupportedLayouts.Cast<DecoderLayoutDataObject>().Any(l => l.LayoutCode == c)).ToList())
                {
                    channel.SupportedLayouts.Add(new DecoderLayoutDataObject(code, true));
                }
            }
            Resize(decoder.Inputs, capabilities.NumberOfAlarmInputs, i => ((VcsDecoderInputDataObject)i).InputNumber,
                n => new VcsDecoderInputDataObject { InputNumber = n, DisplayName = string.Format("Input {0} ({1})", n, networkAddress) });
            Resize(decoder.Relays, capabilities.NumberOfRelays, r => ((VcsDecoderRelayDataObject)r).RelayNumber,
                n => new VcsDecoderRelayDataObject { RelayNumber = n, DisplayName = string.Format("Relay {0} ({1})", n, networkAddress) });
            Resize(decoder.AudioDevices, capabilities.NumberOfAudioInputs, a => ((VcsAudioDataObject)a).AudioNumber,
                n => new VcsAudioDataObject { AudioNumber = n, DisplayName = string.Format("Audio {0} ({1})", n, networkAddress) });
            Resize(decoder.SerialPorts, capabilities.NumberOfSerialPorts, p => ((VcsSerialPortDataObject)p).Port,
                n => new VcsSerialPortDataObject(string.Format("Serial port {0} ({1})", n, networkAddress)) { Port = n });
        }

        /// <summary>Keeps the members numbered 1 to count, removes the others and adds the missing numbers.</summary>
        private static void Resize<T>(ICollection<T> members, int count, Func<T, int> number, Func<int, T> create)
        {
            foreach (var member in members.Cast<T>().Where(m => number(m) < 1 || number(m) > count).ToList())
            {
                members.Remove(member);
            }
            for (int n = 1; n <= count; n++)
            {
                if (!members.Cast<T>().Any(m => number(m) == n))
                {
                    members.Add(create(n));
                }
            }
        }

        /// <summary>Holds back the created-device notifications (nested calls count).</summary>
        public void SuspendEventNotification()
        {
            lock (createdWhileSuspended)
            {
                suspended++;
            }
        }

        /// <summary>Ends one suspension; with the last one the held-back devices are announced, or dropped when
        /// notify is false.</summary>
        public void ResumeEventNotification(bool notify)
        {
            DeviceDataObject[] held;
            lock (createdWhileSuspended)
            {
                if (suspended == 0 || --suspended > 0)
                {
                    return;
                }
                held = createdWhileSuspended.ToArray();
                createdWhileSuspended.Clear();
            }
            if (notify)
            {
                foreach (var device in held)
                {
                    OnDeviceCreated?.Invoke(device);
                }
            }
        }

        private void RaiseCreated(DeviceDataObject device)
        {
            lock (createdWhileSuspended)
            {
                if (suspended > 0)
                {
                    createdWhileSuspended.Add(device);
                    return;
                }
            }
            OnDeviceCreated?.Invoke(device);
        }

        private static DeviceType Find(int hardwareType, int variantId)
        {
            return Table.FirstOrDefault(t => t.Descriptor.HardwareType == hardwareType && t.Descriptor.VariantId == variantId);
        }

        private sealed class DeviceType
        {
            public DeviceType(int hardwareType, string vsdkName, string name, DevicePlatformEnum platform, bool isEncoder, bool isDecoder)
            {
                Descriptor = new DeviceDescriptor(hardwareType, false, 0);
                VsdkName = vsdkName;
                Name = name;
                Platform = platform;
                IsEncoder = isEncoder;
                IsDecoder = isDecoder;
            }

            public DeviceDescriptor Descriptor { get; }
            public string VsdkName { get; }
            public string Name { get; }
            public DevicePlatformEnum Platform { get; }
            public bool IsEncoder { get; }
            public bool IsDecoder { get; }
        }
    }
}
