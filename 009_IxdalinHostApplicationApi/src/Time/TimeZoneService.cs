/*
 * SelectedTimeZone raises SelectedTimeZoneChanged only on a real change. GetObjectTimeZone takes
 * an object's zone from its owner first, then from the server named by the instance's ServerId,
 * then from the local zone. Only the server map is guarded by the sync lock.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Utilities;

namespace Ixdalin.HostApplication.Api.Time
{
    /// <summary>
    /// Keeps the selected time zone (the local one at start) and the time zones of the connected servers.
    /// </summary>
    public class TimeZoneService : ITimeZoneService
    {
        private readonly object sync = new object();
        private readonly Dictionary<Guid, TimeZoneInfo> serverTimeZones = new Dictionary<Guid, TimeZoneInfo>();
        private TimeZoneInfo selectedTimeZone = TimeZoneInfo.Local;

        public event EventHandler<TimeZoneChangedEventArgs> SelectedTimeZoneChanged;

        public TimeZoneInfo SelectedTimeZone
        {
            get { return selectedTimeZone; }
            set
            {
                // Null is ignored, and assigning an equal zone raises no event.
                if (value == null || value.Equals(selectedTimeZone))
                {
                    return;
                }

                selectedTimeZone = value;
                SelectedTimeZoneChanged?.Invoke(this, new TimeZoneChangedEventArgs(value));
            }
        }

        public TimeZoneInfo GetObjectTimeZone(InstanceId instanceId, ITimeZoneOwner timeZoneOwner)
        {
            if (timeZoneOwner != null)
            {
                // The owner's zone is returned as it is, even when a server zone is also known.
                return timeZoneOwner.TimeZone;
            }

            lock (sync)
            {
                TimeZoneInfo timeZone;
                if (instanceId != null && serverTimeZones.TryGetValue(instanceId.ServerId, out timeZone))
                {
                    return timeZone;
                }
            }

            // An unknown server or a null instance falls back to the local zone, not to the
            // selected one.
            return TimeZoneInfo.Local;
        }

        public void AddServer(Guid serverId, string serverName, TimeZoneInfo timeZone)
        {
            lock (sync)
            {
                // Adding a server again replaces its earlier zone.
                serverTimeZones[serverId] = timeZone;
            }
        }

        public void RemoveServer(Guid serverId, string serverName)
        {
            lock (sync)
            {
                serverTimeZones.Remove(serverId);
            }
        }
    }
}
