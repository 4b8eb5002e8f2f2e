/*
 * Tests the decoder capabilities updater with a reader that answers inside the call.
 * CheckCapabilitiesAsync asks the reader at the decoder's network address. It offers the read
 * capabilities only when the read succeeds and they are a decoder's, and UpdateCapabilities then
 * rebuilds the decoder's channels from them. The constructor registers the core and Vcs packages
 * before any data object is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Config.DeviceFactory;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Updater;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using Xunit;

namespace Ixdalin.Tests.ConfigClientCommon
{
    /// <summary>The decoder's capabilities updater, one of the device updaters the capabilities updater asks.</summary>
    public class DecoderCapabilitiesUpdaterTests
    {
        public DecoderCapabilitiesUpdaterTests()
        {
            global::ObjectRepository.Packages.RegisterCorePackages.Register();
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
        }

        [Fact]
        public void Reads_the_decoder_at_its_address_and_gives_it_the_channels_read()
        {
            var decoder = Decoder();
            // Two video outputs with one layout each. After the update the decoder has monitors 1
            // and 2, where it had only monitor 1 before.
            var read = new GenericCapabilities { HasDecoderCapabilities = true, HardwareId = 0x103, Ctn = "VIP 10", NumberOfVideoOutputs = 2, SupportedLayouts = new[] { new[] { 1 }, new[] { 1 } } };
            var reader = new Reader(RetrieveResult.Success, read);
            var updater = new DecoderCapabilitiesUpdater(reader, VcsDeviceFactory.Instance);

            // WorksWith accepts a decoder and refuses an encoder.
            Assert.True(updater.WorksWith(decoder));
            Assert.False(updater.WorksWith(new VcsEncoderDeviceDataObject()));
            // .Result blocks on the task. The Reader runs its callback before returning from the
            // read.
            var result = updater.CheckCapabilitiesAsync(decoder).Result;
            Assert.Equal("10.0.0.20", reader.Asked.IpAddress);
            // The result holds the very object the reader gave.
            Assert.Same(read, result.Capabilities);

            updater.UpdateCapabilities(decoder, result.Capabilities);
            Assert.Equal(new[] { 1, 2 }, decoder.DecoderChannels.Cast<VcsDecoderChannelDataObject>().Select(c => c.MonitorNumber).OrderBy(n => n));
            // The network address is kept as it was.
            Assert.Equal("10.0.0.20", decoder.NetworkAddress);
        }

        [Fact]
        public void A_failed_read_or_another_kind_of_device_offers_no_update()
        {
            var failed = new DecoderCapabilitiesUpdater(new Reader(RetrieveResult.NoMatch, null), VcsDeviceFactory.Instance)
                .CheckCapabilitiesAsync(Decoder()).Result;
            // A NoMatch read gives no capabilities and offers no update.
            Assert.False(failed.CanUpdateCapabilities);
            Assert.Null(failed.Capabilities);

            var encoder = new GenericCapabilities { HardwareId = 0x1F0, NumberOfVideoInputs = 1 };
            var wrongKind = new DecoderCapabilitiesUpdater(new Reader(RetrieveResult.Success, encoder), VcsDeviceFactory.Instance)
                .CheckCapabilitiesAsync(Decoder()).Result;
            // A successful read whose capabilities are not a decoder's is refused like a failed
            // one.
            Assert.False(wrongKind.CanUpdateCapabilities);
            Assert.Null(wrongKind.Capabilities);
            // The overload taking a hardware id throws ArgumentException for the id of the encoder
            // capabilities.
            Assert.Throws<ArgumentException>(() => new DecoderCapabilitiesUpdater(null, VcsDeviceFactory.Instance).UpdateCapabilities(Decoder(), encoder.HardwareId));
        }

        private static VcsDecoderDeviceDataObject Decoder()
        {
            var decoder = new VcsDecoderDeviceDataObject { DisplayName = "Wall", NetworkAddress = "10.0.0.20" };
            var channel = new VcsDecoderChannelDataObject { MonitorNumber = 1, Parent = decoder };
            channel.SupportedLayouts.Add(new DecoderLayoutDataObject((int)DecoderLayoutCode.FullSizeView, false));
            decoder.DecoderChannels.Add(channel);
            return decoder;
        }

        /// <summary>Answers every read with the given result, as 168's RCP+ reader calls back.</summary>
        private class Reader : ICapabilitiesReader
        {
            private readonly RetrieveResult result;
            private readonly GenericCapabilities capabilities;

            public Reader(RetrieveResult result, GenericCapabilities capabilities)
            {
                this.result = result;
                this.capabilities = capabilities;
            }

            public ConnectionArg Asked { get; private set; }

            /// <summary>
            /// Both synchronous reads throw, so the tests pass only while the updater uses the
            /// callback read.
            /// </summary>
            public GenericCapabilities RetrieveDeviceData(ConnectionArg connectionArg) => throw new NotSupportedException();

            public Dictionary<string, GenericCapabilities> RetrieveDeviceData(ConnectionArg[] ipAddress) => throw new NotSupportedException();

            /// <summary>
            /// Records the connection asked for, then calls the callback on the caller's thread
            /// with the fixed result and capabilities.
            /// </summary>
            public void RetrieveDeviceDataAsynchronously(ConnectionArg connectionArg, Action<RetrieveResult, GenericCapabilities> callback)
            {
                Asked = connectionArg;
                callback(result, capabilities);
            }
        }
    }
}
