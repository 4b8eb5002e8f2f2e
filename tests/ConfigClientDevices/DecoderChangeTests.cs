/*
 * Builds a decoder with one channel holding two layouts, copies capabilities read from the device
 * over the stored ones, and changes the decoder with the result. The test then checks that
 * channels and relays follow the read capabilities, that the existing channel object and its
 * layout flag survive, and that the new address is taken over.
 */
using System.Linq;
using Ixdalin.Vms.Config.DeviceFactory;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using Xunit;

namespace Ixdalin.Tests.ConfigClientDevices
{
    /// <summary>A decoder takes over the capabilities read from it (153's decoder capabilities updater).</summary>
    public class DecoderChangeTests
    {
        [Fact]
        public void Read_capabilities_change_the_decoder_channels_layouts_and_relays()
        {
            RegisterCorePackages.Register();
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
            var decoder = new VcsDecoderDeviceDataObject { DisplayName = "Wall", NetworkAddress = "10.0.0.20" };
            var channel = new VcsDecoderChannelDataObject { MonitorNumber = 1, Parent = decoder };
            channel.SupportedLayouts.Add(new DecoderLayoutDataObject((int)DecoderLayoutCode.Quad, false));
            channel.SupportedLayouts.Add(new DecoderLayoutDataObject((int)DecoderLayoutCode.FullSizeView, false));
            decoder.DecoderChannels.Add(channel);
            // The read capabilities below match these in hardware id and type name but report two
            // video outputs, one relay and one layout code per output.
            var stored = new DecoderCapabilities(0x103, "VIP 10", 1, 0, 0, 0, 0, false, new[] { new[] { 1, 2 } }, false);
            var read = new GenericCapabilities
            {
                HasDecoderCapabilities = true, HardwareId = 0x103, Ctn = "VIP 10", NumberOfVideoOutputs = 2, NumberOfRelays = 1,
                SupportedLayouts = new[] { new[] { 1 }, new[] { 1 } }
            };

            // Before copying, the comparison reports that something will change. After CopyFrom
            // the same comparison reports no change, showing that the stored object now matches
            // what was read.
            Assert.Equal(CanCopyFromResult.WillChange, stored.CanCopyFrom(read, VcsDeviceFactory.Instance));
            stored.CopyFrom(read, VcsDeviceFactory.Instance);
            Assert.Equal(CanCopyFromResult.Nochange, stored.CanCopyFrom(read, VcsDeviceFactory.Instance));
            // The decoder is changed with the updated capabilities, a new name, a new address and
            // credentials.
            VcsDeviceFactory.Instance.ChangeDecoder(decoder, "Wall 2", "10.0.0.21", "service", "pw", stored);

            var channels = decoder.DecoderChannels.Cast<VcsDecoderChannelDataObject>().OrderBy(c => c.MonitorNumber).ToList();
            Assert.Equal(new[] { 1, 2 }, channels.Select(c => c.MonitorNumber));
            // The existing channel object is kept, not replaced, and a second channel is added for
            // the second output.
            Assert.Same(channel, channels[0]);
            // The kept layout keeps its configured flag; the new channel's layout is configured.
            var kept = channels[0].SupportedLayouts.Cast<DecoderLayoutDataObject>().Single();
            Assert.Equal((int)DecoderLayoutCode.FullSizeView, kept.LayoutCode);
            Assert.False(kept.IsConfigured);
            Assert.True(channels[1].SupportedLayouts.Cast<DecoderLayoutDataObject>().Single().IsConfigured);
            // One relay is created because the read capabilities report one.
            Assert.Equal(1, decoder.Relays.Count);
            Assert.Equal("10.0.0.21", decoder.NetworkAddress);
        }
    }
}
