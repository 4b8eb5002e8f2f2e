/*
 * Checks the order in which an object's time zone is chosen. An owner with its own zone wins;
 * otherwise the zone registered for the instance's server is used; once that server is removed,
 * the machine's local zone is returned.
 */
using System;
using Ixdalin.HostApplication.Api.Time;
using Ixdalin.Utilities;
using Xunit;

namespace Ixdalin.Tests.HostApplicationApi
{
    public class TimeZoneServiceTests
    {
        private class Owner : ITimeZoneOwner
        {
            public TimeZoneInfo TimeZone { get; set; }
        }

        [Fact]
        public void Object_time_zone_is_the_owners_then_its_servers_then_the_local_one()
        {
            var service = new TimeZoneService();
            var serverId = Guid.NewGuid();
            var serverZone = TimeZoneInfo.CreateCustomTimeZone("server", TimeSpan.FromHours(5), "server", "server");
            var ownZone = TimeZoneInfo.CreateCustomTimeZone("own", TimeSpan.FromHours(-3), "own", "own");
            // The second Guid ties this instance to the server registered next, which is how the
            // service finds the server's zone.
            var onServer = new InstanceId(Guid.NewGuid(), serverId);
            service.AddServer(serverId, "server", serverZone);

            Assert.Same(ownZone, service.GetObjectTimeZone(onServer, new Owner { TimeZone = ownZone }));
            Assert.Same(serverZone, service.GetObjectTimeZone(onServer, null));

            service.RemoveServer(serverId, "server");
            Assert.Equal(TimeZoneInfo.Local, service.GetObjectTimeZone(onServer, null));
        }
    }
}
