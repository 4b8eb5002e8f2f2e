using System;
using Ixdalin.Utilities;

namespace Ixdalin.HostApplication.Api.Time
{
    /// <summary>
    /// The time zone the client shows times in, and the time zones of the servers it is connected to.
    /// </summary>
    public interface ITimeZoneService
    {
        /// <summary>The time zone times are shown in.</summary>
        TimeZoneInfo SelectedTimeZone { get; }

        /// <summary>Raised when another time zone has been selected.</summary>
        event EventHandler<TimeZoneChangedEventArgs> SelectedTimeZoneChanged;

        /// <summary>
        /// The time zone an object records in: the owner's own time zone when it carries one, else the time zone
        /// of the object's server, else the local one.
        /// </summary>
        TimeZoneInfo GetObjectTimeZone(InstanceId instanceId, ITimeZoneOwner timeZoneOwner);

        /// <summary>Makes a connected server's time zone known.</summary>
        void AddServer(Guid serverId, string serverName, TimeZoneInfo timeZone);

        /// <summary>Forgets a server's time zone when the connection ends.</summary>
        void RemoveServer(Guid serverId, string serverName);
    }
}
