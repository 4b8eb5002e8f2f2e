/*
 * Tests the helpers around IPAddress and NetworkDeviceAddress. It checks stepping an address by a
 * signed count and building an address from text or from an IPAddress. It also checks the validity
 * modes and comparing addresses by numeric value.
 */
using System.Net;
using Ixdalin.Net;
using Xunit;

namespace Ixdalin.Tests.Net
{
    public class NetworkDeviceAddressTests
    {
        [Fact]
        public void StepsCarryAcrossOctets()
        {
            Assert.Equal(IPAddress.Parse("10.0.1.0"), IPAddress.Parse("10.0.0.255").GetNextIpAddress(1));
            Assert.Equal(IPAddress.Parse("10.0.0.255"), IPAddress.Parse("10.0.1.0").GetNextIpAddress(-1));
        }

        [Fact]
        public void AHostNameWithoutLookupGivesNoAddressAndBroadcastIsRefused()
        {
            var name = new NetworkDeviceAddress("trap-sender", NetworkDeviceAddress.enuDNSMode.NoHostnameCheck);
            Assert.Same(IPAddress.None, name.IP);
            Assert.False(name.IsIPValid(NetworkDeviceAddress.enuIPValidMode.notempty));

            var broadcast = new NetworkDeviceAddress("255.255.255.255", NetworkDeviceAddress.enuDNSMode.NoHostnameCheck);
            Assert.True(broadcast.IsIPValid(NetworkDeviceAddress.enuIPValidMode.notempty));
            Assert.False(broadcast.IsIPValid(NetworkDeviceAddress.enuIPValidMode.NoBroadcast));
        }

        [Fact]
        public void AddressesOrderByValueNotText()
        {
            var nine = new NetworkDeviceAddress(IPAddress.Parse("10.0.0.9"));
            var ten = new NetworkDeviceAddress(IPAddress.Parse("10.0.0.10"));
            Assert.True(ten.IsIPGreaterThan(nine));
            Assert.True(nine.IsIPLessOrEqual(nine));
        }
    }
}
