/*
 * Tests the VCS device configuration as the server wiring builds it, and tests the firmware
 * version comparison. The wiring test runs in a separate application domain through a
 * MarshalByRefObject whose Run sends back only strings. The pushed wiring context and the
 * registered firmware therefore stay in that domain and disappear when it is unloaded.
 */
using System;
using System.IO;
using System.Net;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.VcsDeviceConfigurationProvider;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using Xunit;

namespace Ixdalin.Tests.VcsDeviceConfigurator
{
    /// <summary>
    /// Marshalled by reference, so Run executes in the domain the instance is created in.
    /// </summary>
    public class VcsDeviceConfigurationRun : MarshalByRefObject
    {
        /// <summary>
        /// Looks the configuration up by its interface in P1's wiring, as the alarm recording module does, after the
        /// configurator registered an encoder's firmware; returns the version of that encoder and of an unknown one.
        /// </summary>
        public string[] Run()
        {
            ServiceProviderSetting<StackedApplicationContextProvider>.Setup()
                .PushContext(new[] { "file:///" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wiring", "CentralServer.xml") });
            // The configuration is resolved by interface and then cast to the provider type to
            // register firmware 6.40.2 for the endpoint at 127.0.0.7. The lookups that follow pass
            // only the address string.
            var configuration = ServiceProvider.GetObject<IVcsDeviceConfiguration>();
            ((VcsDeviceConfigurationProvider)configuration).RegisterFirmwareVersion(
                new IPEndPoint(IPAddress.Parse("127.0.0.7"), 0), new VcsEncoderFirmwareVersion.Version(null, 6, 40, 2));
            return new[]
            {
                configuration.GetFirmwareVersion("127.0.0.7").ToString(),
                configuration.GetFirmwareVersion("127.0.0.8").Equals(VcsEncoderFirmwareVersion.Version.Unknown).ToString(),
            };
        }
    }

    public class VcsDeviceConfigurationTests
    {
        [Fact]
        public void TheWiredConfigurationGivesTheRegisteredFirmwareOfAnEncoderAndUnknownForOthers()
        {
            // Uses the current setup information, so the new domain resolves the test assemblies
            // from the same base directory.
            var domain = AppDomain.CreateDomain("P1-VcsDeviceConfiguration", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var run = (VcsDeviceConfigurationRun)domain.CreateInstanceAndUnwrap(typeof(VcsDeviceConfigurationRun).Assembly.FullName, typeof(VcsDeviceConfigurationRun).FullName);

                Assert.Equal(new[] { "6.40.2", "True" }, run.Run());
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// From 6.40.2 on, a version matches when it is equal or later, compared by major, then
        /// middle, then minor. So 6.41.0 and 7.0.0 match, while 6.39.9 does not.
        /// </summary>
        [Theory]
        [InlineData(6, 40, 2, true)]
        [InlineData(6, 41, 0, true)]
        [InlineData(7, 0, 0, true)]
        [InlineData(6, 39, 9, false)]
        public void AFirmwareMatchesTheComparisonFromItsVersionOn(int major, int middle, int minor, bool matches)
        {
            var from = new VcsEncoderFirmwareVersion.Version(null, 6, 40, 2);

            Assert.Equal(matches, from.MatchesComparison(new VcsEncoderFirmwareVersion.Version(null, major, middle, minor)));
        }
    }
}
