using System;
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
        public Guid ProxyDataObjectId { get; set; }

        public string ProxyName { get; set; }
    }

    /// <summary>The stream a camera shows live.</summary>
    public class LiveStreamData : IHasDisplayName
    {
        public LiveStreamData()
            : this(LiveStreamEnum.Stream1, string.Empty)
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

    /// <summary>An ONVIF media profile of a camera (its token and name).</summary>
    public class OnvifProfileData : IHasDisplayName, IComparable<OnvifProfileData>
    {
        public OnvifProfileData(string profileToken, string displayName)
        {
            ProfileToken = profileToken;
            DisplayName = displayName;
        }

        public string ProfileToken { get; private set; }

        public string DisplayName { get; private set; }

        public int CompareTo(OnvifProfileData other) => string.Compare(DisplayName, other?.DisplayName, StringComparison.CurrentCulture);

        public override bool Equals(object obj) => obj is OnvifProfileData other && other.ProfileToken == ProfileToken;

        public override int GetHashCode() => ProfileToken?.GetHashCode() ?? 0;

        public override string ToString() => DisplayName;
    }
}
