/*
 * Pins the address rules of Ixdalin.Net with table-driven cases. The cases cover which strings
 * count as a full host address, which first octets the class A/B/C check takes, and which names
 * pass the DNS label rules. Other cases check how a port is joined to an address and how a URL's
 * host is read. Each method exercises one static member, so a failing case shows which rule moved.
 */
using Ixdalin.Net;
using Xunit;

namespace Ixdalin.Tests.Net
{
    public class IpAddressRulesTests
    {
        /// <summary>
        /// 223 passes and 224 fails, so the upper bound of the accepted first octets lies between
        /// them. 0 and 127 are refused too, and a two-part address fails whatever its first octet.
        /// </summary>
        [Theory]
        [InlineData("223.0.0.1", true)]
        [InlineData("0.1.2.3", false)]
        [InlineData("127.0.0.1", false)]
        [InlineData("224.0.0.1", false)]
        [InlineData("10.1", false)]
        public void ClassAbcTakesUnicastClassesByFirstOctet(string address, bool valid)
        {
            Assert.Equal(valid, ClassAbcIPAddress.IsValid(address));
        }

        /// <summary>
        /// An address with too few parts, or with an octet above 255, is refused. So is the
        /// all-zero address, while the IPv6 loopback passes.
        /// </summary>
        [Theory]
        [InlineData("192.168.0.1", true)]
        [InlineData("::1", true)]
        [InlineData("0.0.0.0", false)]
        [InlineData("192.168.1", false)]
        [InlineData("192.168.0.256", false)]
        public void IpAddressesMustBeFullAndNameAHost(string address, bool valid)
        {
            Assert.Equal(valid, IpAddress.IsValid(address));
        }

        /// <summary>
        /// A label that starts with a hyphen fails, and so does an underscore. A bare dotted IPv4
        /// address is not accepted as a name either.
        /// </summary>
        [Theory]
        [InlineData("nvr-01.example.com", true)]
        [InlineData("-nvr.example", false)]
        [InlineData("nvr_01", false)]
        [InlineData("10.0.0.1", false)]
        public void DnsNamesFollowTheLabelRules(string name, bool valid)
        {
            Assert.Equal(valid, DnsName.IsValid(name));
        }

        [Fact]
        public void IpAddressWithPortRefusesHostNames()
        {
            // The port comes from the second argument, and the result is an IPEndPoint carrying
            // it.
            Assert.True(IpAddressWithPort.TryParse("10.0.0.1", 1756, out var address));
            Assert.Equal(1756, ((System.Net.IPEndPoint)address).Port);
            // A host name is refused even when a port is written in the text.
            Assert.False(IpAddressWithPort.TryParse("nvr:1756", 0, out _));
        }

        [Fact]
        public void TheIpOfAUrlIsItsHost()
        {
            // The brackets around an IPv6 literal are removed from the host handed back.
            Assert.True(IpAddress.TryGetIpFromUrl("rcpp://[fe80::5]:1756/", out var ip));
            Assert.Equal("fe80::5", ip);
            // For a host name the call reports false, but the out value still receives the host
            // text.
            Assert.False(IpAddress.TryGetIpFromUrl("http://nvr.example/", out ip));
            Assert.Equal("nvr.example", ip);
        }
    }
}
