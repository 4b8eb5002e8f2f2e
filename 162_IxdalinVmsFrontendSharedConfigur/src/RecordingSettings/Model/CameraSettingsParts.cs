using System;
using System.Collections.Generic;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Resources;
using ObjectRepository.Packages.RecordingSettings;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model
{
    /// <summary>A camera's dome (PTZ) settings: dome or not, port, address and protocol.</summary>
    public class PtzSettingsData
    {
        public bool IsDome { get; set; }

        public int Port { get; set; }

        public int PtzAddress { get; set; }

        public string Protocol { get; set; }

        public int LeaseTime { get; set; }

        /// <summary>Whether the dome may be wired to the encoder's serial ports, and how many it has.</summary>
        public bool AllowComPorts { get; set; }

        public int NumberOfPorts { get; set; }

        public Dictionary<int, string> AuxCommandsDictionary { get; } = new Dictionary<int, string>();

        public List<IAuxCommand> AuxCommandsCollection { get; } = new List<IAuxCommand>();

        public Dictionary<int, string> PredefinedPositionsDictionary { get; } = new Dictionary<int, string>();
    }

    /// <summary>A camera's place in the logical tree.</summary>
    public class LocationData
    {
        public LocationData(string location)
        {
            Location = location ?? string.Empty;
        }

        public string Location { get; private set; }

        public string ToLongString() => Location;

        public override string ToString() => Location;
    }

    /// <summary>The proxy camera (of a streaming gateway) a camera is attached to.</summary>
    public class AttachedProxyData
    {
        public CameraData ProxyCameraData { get; set; }

        public bool IsOnvifCamera { get; set; }

        public bool IsBvipCamera { get; set; }
    }

    /// <summary>The stream a camera shows live.</summary>
    public class LiveStreamData : IHasDisplayName
    {
        public LiveStreamData()
            : this(LiveStreamEnum.Stream1, string.Empty)
        {
        }

        public LiveStreamData(LiveStreamEnum stream)
            : this(stream, stream.ToString())
        {
        }

        public LiveStreamData(LiveStreamEnum stream, string displayName)
        {
            Stream = stream;
            DisplayName = displayName;
        }

        public LiveStreamEnum Stream { get; private set; }

        public string DisplayName { get; private set; }

        public override bool Equals(object obj) => obj is LiveStreamData other && other.Stream == Stream;

        public override int GetHashCode() => Stream.GetHashCode();

        public override string ToString() => DisplayName;
    }

    /// <summary>A profile entry of the ONVIF profile lists: a camera's profile, "automatic" or the "browse..." action.</summary>
    public enum OnvifProfileDataEnum
    {
        Normal,
        Automatic,
        Browse
    }

    /// <summary>An ONVIF media profile of a camera (its token and name).</summary>
    public class OnvifProfileData : IHasDisplayName
    {
        public OnvifProfileData(string profileToken, string displayName)
        {
            ProfileToken = profileToken;
            DisplayName = displayName;
            TokenKind = OnvifProfileDataEnum.Normal;
            AuxCommands = new List<string>();
        }

        public OnvifProfileData(OnvifProfileDataEnum tokenKind)
            : this(null, tokenKind == OnvifProfileDataEnum.Browse ? Resource.OnvifProfileBrowse : Resource.OnvifProfileAutomatic)
        {
            TokenKind = tokenKind;
        }

        public OnvifProfileDataEnum TokenKind { get; private set; }

        public string ProfileToken { get; private set; }

        public string DisplayName { get; private set; }

        public bool IsMulticast { get; set; }

        public IEnumerable<string> AuxCommands { get; set; }

        /// <summary>Automatic first, then the profiles by name, browse last.</summary>
        public static int CompareTo(OnvifProfileData a, OnvifProfileData b)
        {
            int kind = Order(a.TokenKind).CompareTo(Order(b.TokenKind));
            return kind != 0 ? kind : string.Compare(a.DisplayName, b.DisplayName, StringComparison.CurrentCulture);
        }

        private static int Order(OnvifProfileDataEnum kind) => kind == OnvifProfileDataEnum.Automatic ? 0 : kind == OnvifProfileDataEnum.Normal ? 1 : 2;

        public override bool Equals(object obj) => obj is OnvifProfileData other && other.TokenKind == TokenKind && other.ProfileToken == ProfileToken;

        public override int GetHashCode() => ProfileToken?.GetHashCode() ?? (int)TokenKind;

        public override string ToString() => DisplayName;
    }
}
