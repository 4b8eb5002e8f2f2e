// Stand-in for the video SDK's Ixdalin.VideoSDK.Device namespace: device discovery (DeviceFinderClass), connecting
// (DeviceConnector) and the connected device (DeviceProxy). The devices are the ones given to StandInDevices; a
// connection to any other address fails with GENERAL_FAILURE. Nothing is sent over a network.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixdalin.VideoSDK.GCALib;

namespace Ixdalin.VideoSDK.Device
{
    public enum DeviceTypeEnum
    {
        NoDevice = 0,
        Unknown,
        ENCODER,
        STREAMING_SERVER,
        RECORDING_STATION,
        DECODER_WORKSTATION,
        SAN,
        ISCSI_DEVICE,
        VSG4,
        RCP_PLUS_CLIENT,
        SIPPROXY,
        CLONE,
        ES_3000,
        VRM_210_4000,
        VRM_2100_4000,
        VRM_2100_6000,
        VRM_21000_80000,
        VRM_2100_200000,
        VRM_35_4000,
        VRM_350_4000,
        VRM_350_6000,
        VRM_3500_40000,
        VRM_350_60000,
        VRM_3500_100000,
        VRM_3500_200000,
        VRM_350_FPM2048_6000,
        VJT8000,
        VJC8000,
        VJT8000DSP,
        VJC8000DSP,
        VJT8000PARENT,
        VJC8000PARENT,
        Onvif,
    }

    public enum DeviceSubtypeEnum
    {
        UNKOWN = 0,
        ENCODER,
        DECODER,
        NVR,
    }

    public enum DeviceDiscoveryModeEnum
    {
        STANDARD = 0,
        XML_RESPONSES,
    }

    public interface IDeviceInfo
    {
        string IPAddress { get; }
        string MacAddress { get; }
    }

    /// <summary>What discovery tells about a device.</summary>
    public class DeviceInfo : IDeviceInfo
    {
        public string IPAddress { get; set; }
        public string URL { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DeviceTypeEnum Type { get; set; }
        public DeviceSubtypeEnum SubType { get; set; }
        public string ProgID { get; set; }
        public string MacAddress { get; set; }
        public bool Audio { get; set; }
    }

    /// <summary>A named channel of a device (video input or output, relay, alarm input).</summary>
    public class DeviceChannel
    {
        public DeviceChannel(int number, string name)
        {
            Number = number;
            Name = name;
        }

        public int Number { get; }
        public string Name { get; set; }
        public bool State { get; set; }
    }

    /// <summary>The channels of one kind, numbered from 1 as the SDK's collections are.</summary>
    public class DeviceChannels<T> : IEnumerable<T> where T : DeviceChannel
    {
        private readonly List<T> items = new List<T>();

        public int Count { get { return items.Count; } }
        public T this[int number] { get { return items[number - 1]; } }
        public void Add(T item) { items.Add(item); }
        public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    public class VideoInput : DeviceChannel { public VideoInput(int number, string name) : base(number, name) { } }
    public class VideoOutput : DeviceChannel { public VideoOutput(int number, string name) : base(number, name) { } }
    public class Relay : DeviceChannel { public Relay(int number, string name) : base(number, name) { } }
    public class AlarmInput : DeviceChannel { public AlarmInput(int number, string name) : base(number, name) { } }

    public class VideoInputs : DeviceChannels<VideoInput> { }
    public class VideoOutputs : DeviceChannels<VideoOutput> { }
    public class Relays : DeviceChannels<Relay> { }
    public class AlarmInputs : DeviceChannels<AlarmInput> { }

    /// <summary>A device that the stand-in SDK knows: its discovery answer, password and channels, and the recorded
    /// tracks and search results of a recorder.</summary>
    public class StandInDevice
    {
        public StandInDevice(DeviceInfo info)
        {
            Info = info;
        }

        public DeviceInfo Info { get; }
        public string Password { get; set; } = string.Empty;
        public VideoInputs VideoInputs { get; } = new VideoInputs();
        public VideoOutputs VideoOutputs { get; } = new VideoOutputs();
        public Relays Relays { get; } = new Relays();
        public AlarmInputs AlarmInputs { get; } = new AlarmInputs();
        public MediaDatabase.StandInMediaDatabase MediaDatabase { get; } = new MediaDatabase.StandInMediaDatabase();
    }

    /// <summary>The devices the stand-in SDK can discover and connect to, by IP address.</summary>
    public static class StandInDevices
    {
        private static readonly Dictionary<string, StandInDevice> devices = new Dictionary<string, StandInDevice>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// A program run (not a test) gets its devices from the description files "*.device" in VIDEOSDK_STANDIN_DIR:
        /// lines "Address=", "Name=", "ProgID=", "Password=", "Cameras=", "Inputs=", "Relays=" (names, comma-separated) and the
        /// discovery answer's "Type=" (number, 0x for hex), "SubType=" (ENCODER, DECODER, ...) and "URL=".
        /// </summary>
        static StandInDevices()
        {
            string dir = Environment.GetEnvironmentVariable("VIDEOSDK_STANDIN_DIR");
            if (dir == null || !System.IO.Directory.Exists(dir)) return;
            foreach (string file in System.IO.Directory.GetFiles(dir, "*.device"))
            {
                var read = System.IO.File.ReadAllLines(file).Where(l => l.Contains("="))
                    .ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1).Trim());
                Func<string, string[]> names = key => read.ContainsKey(key) ? read[key].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
                var device = Add(new DeviceInfo { IPAddress = read["Address"], Name = read["Name"], ProgID = read["ProgID"], URL = read.ContainsKey("URL") ? read["URL"] : null,
                    Type = read.ContainsKey("Type") ? (DeviceTypeEnum)Convert.ToInt32(read["Type"], read["Type"].StartsWith("0x") ? 16 : 10) : DeviceTypeEnum.NoDevice,
                    SubType = read.ContainsKey("SubType") ? (DeviceSubtypeEnum)Enum.Parse(typeof(DeviceSubtypeEnum), read["SubType"]) : default(DeviceSubtypeEnum) });
                device.Password = read.ContainsKey("Password") ? read["Password"] : string.Empty;
                string[] cameras = names("Cameras"), inputs = names("Inputs"), relays = names("Relays");
                for (int i = 0; i < cameras.Length; i++) device.VideoInputs.Add(new VideoInput(i + 1, cameras[i].Trim()));
                for (int i = 0; i < inputs.Length; i++) device.AlarmInputs.Add(new AlarmInput(i + 1, inputs[i].Trim()));
                for (int i = 0; i < relays.Length; i++) device.Relays.Add(new Relay(i + 1, relays[i].Trim()));
            }
        }

        public static StandInDevice Add(DeviceInfo info)
        {
            var device = new StandInDevice(info);
            lock (devices) devices[info.IPAddress] = device;
            return device;
        }

        public static void Clear()
        {
            lock (devices) devices.Clear();
        }

        public static IList<StandInDevice> All
        {
            get { lock (devices) return devices.Values.ToList(); }
        }

        /// <summary>Finds the device of a connection URL such as "rcpp://user:password@10.0.0.1" or a plain address.</summary>
        public static StandInDevice Find(string url, out string password)
        {
            password = null;
            if (string.IsNullOrEmpty(url)) return null;
            string host = url;
            int scheme = host.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0) host = host.Substring(scheme + 3);
            int at = host.LastIndexOf('@');
            if (at >= 0)
            {
                string userInfo = host.Substring(0, at);
                int colon = userInfo.IndexOf(':');
                password = colon >= 0 ? userInfo.Substring(colon + 1) : string.Empty;
                host = host.Substring(at + 1);
            }
            int end = host.IndexOfAny(new[] { '/', ':' });
            if (end >= 0) host = host.Substring(0, end);
            lock (devices)
            {
                StandInDevice device;
                return devices.TryGetValue(host, out device) ? device : null;
            }
        }
    }

    public delegate void _IDeviceFinderEvents_DeviceDetectedEventHandler(DeviceInfo deviceInfo);

    /// <summary>Discovery: StartDetect reports each stand-in device (once per address unless EnableDuplicateIP).</summary>
    public class DeviceFinderClass
    {
        public bool EnableDuplicateIP { get; set; }
        public DeviceDiscoveryModeEnum DiscoveryMode { get; set; }

        public event _IDeviceFinderEvents_DeviceDetectedEventHandler DeviceDetected;

        public void StartDetect(int timeout)
        {
            var seen = new HashSet<string>();
            foreach (var device in StandInDevices.All)
            {
                if (!EnableDuplicateIP && !seen.Add(device.Info.IPAddress)) continue;
                DeviceDetected?.Invoke(device.Info);
            }
        }
    }


    public delegate void _IDeviceConnectorEvents_ConnectResultEventHandler(ConnectResultEnum connectResult, string url, DeviceProxy deviceProxy);

    public class DeviceConnector
    {
        public event _IDeviceConnectorEvents_ConnectResultEventHandler ConnectResult;

        /// <summary>Connects to a stand-in device; an unknown address gives a proxy in GENERAL_FAILURE, a wrong
        /// password one in CREDENTIALS_INVALID.</summary>
        public DeviceProxy Connect(string url, string progId)
        {
            string password;
            var device = StandInDevices.Find(url, out password);
            ConnectResultEnum state;
            if (device == null) state = ConnectResultEnum.GENERAL_FAILURE;
            else if (!string.IsNullOrEmpty(device.Password) && password != device.Password) state = ConnectResultEnum.CREDENTIALS_INVALID;
            else state = ConnectResultEnum.creConnected;
            return new DeviceProxy(url, progId, device, state);
        }

        /// <summary>Connects on a pool thread and reports through ConnectResult.</summary>
        public void ConnectAsync(string url, string progId)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                var proxy = Connect(url, progId);
                ConnectResult?.Invoke(proxy.ConnectionState, url, proxy.IsConnected ? proxy : null);
            });
        }
    }

    public class DeviceConnectorClass : DeviceConnector
    {
    }

    public class DeviceProxy
    {
        private readonly StandInDevice device;
        private ConnectResultEnum connectionState;

        public DeviceProxy(string url, string progId, StandInDevice device, ConnectResultEnum connectionState)
        {
            URL = url;
            ProgID = progId;
            this.device = device;
            this.connectionState = connectionState;
        }

        public string URL { get; }
        public string ProgID { get; }

        /// <summary>The stand-in's connected state reads as each SDK generation names it.</summary>
        public ConnectResultEnum ConnectionState { get { return connectionState; } }

        internal bool IsConnected { get { return connectionState == ConnectResultEnum.creConnected; } }

        /// <summary>The device's discovery answer with the URL this proxy was connected with.</summary>
        public DeviceInfo Info
        {
            get
            {
                if (device == null) return null;
                var info = device.Info;
                return new DeviceInfo
                {
                    IPAddress = info.IPAddress, URL = URL, Name = info.Name, Description = info.Description, Type = info.Type,
                    SubType = info.SubType, ProgID = info.ProgID, MacAddress = info.MacAddress, Audio = info.Audio
                };
            }
        }
        public VideoInputs VideoInputs { get { return IsConnected ? device.VideoInputs : null; } }
        public VideoOutputs VideoOutputs { get { return IsConnected ? device.VideoOutputs : null; } }
        public Relays Relays { get { return IsConnected ? device.Relays : null; } }
        public AlarmInputs AlarmInputs { get { return IsConnected ? device.AlarmInputs : null; } }
        public IMediaDatabase MediaDatabase { get { return IsConnected ? device.MediaDatabase : null; } }

        public void Disconnect()
        {
            connectionState = ConnectResultEnum.Unknown;
        }
    }
}
