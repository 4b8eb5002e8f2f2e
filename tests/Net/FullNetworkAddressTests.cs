/*
 * Tests the parsing, printing and equality of host-and-port addresses. A written port overrides
 * the default port passed in. An IPv6 host takes a port only inside brackets and prints back with
 * them. Malformed input makes TryParse return false with a null result, and makes Parse throw
 * FormatException. An address family of InterNetwork refuses a plain host name that Unknown
 * accepts. Host names compare case-insensitively, but ports must match.
 */
using System;
using System.Net.Sockets;
using Ixdalin.Net;
using Xunit;

namespace Ixdalin.Tests.Net
{
    public class FullNetworkAddressTests
    {
        [Fact]
        public void AnAddressWithoutPortGetsTheDefaultPortAndAWrittenPortWins()
        {
            Assert.True(FullNetworkAddress.TryParse("recorder.site", 1756, out var noPort));
            Assert.Equal("recorder.site", noPort.Host);
            Assert.Equal(1756, noPort.Port);

            Assert.Equal(8080, FullNetworkAddress.Parse("10.0.0.5:8080", 1756).Port);
        }

        [Fact]
        public void Ipv6TakesAPortOnlyInBracketsAndPrintsThemBack()
        {
            var bracketed = FullNetworkAddress.Parse("[fe80::1]:443", -1);
            Assert.Equal("fe80::1", bracketed.Host);
            Assert.Equal(443, bracketed.Port);
            Assert.Equal("[fe80::1]:443", bracketed.ToString());

            // Without brackets the colons belong to the address, so the default port -1 is kept.
            Assert.Equal(-1, FullNetworkAddress.Parse("fe80::1", -1).Port);
        }

        /// <summary>
        /// The cases cover an empty input, an empty port, a port above 65535, a missing colon after
        /// the bracket, a non-IPv6 host in brackets, a URL and unbracketed colons.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("host:")]
        [InlineData("host:65536")]
        [InlineData("[fe80::1]443")]
        [InlineData("[not:v6]:80")]
        [InlineData("http://host/path")]
        [InlineData("a:b:c")]
        public void InvalidInputIsRefused(string s)
        {
            Assert.False(FullNetworkAddress.TryParse(s, 0, out var result));
            Assert.Null(result);
            Assert.Throws<FormatException>(() => FullNetworkAddress.Parse(s, 0));
        }

        [Fact]
        public void AddressFamilyFiltersTheHost()
        {
            Assert.True(FullNetworkAddress.TryParse("Cam-1:80", AddressFamily.Unknown, out _));
            Assert.False(FullNetworkAddress.TryParse("Cam-1:80", AddressFamily.InterNetwork, out _));
        }

        [Fact]
        public void HostsCompareWithoutCase()
        {
            Assert.Equal(new FullNetworkAddress("NVR", 80), new FullNetworkAddress("nvr", 80));
            Assert.NotEqual(new FullNetworkAddress("nvr", 80), new FullNetworkAddress("nvr", 81));
        }
    }
}
