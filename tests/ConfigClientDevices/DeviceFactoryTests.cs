/*
 * Exercises the shared device factory instance: creating an encoder of a listed type, rejecting
 * unknown types, holding back or dropping creation events while notification is suspended, and
 * listing encoder types in the add-encoder dialog. The dialog is built through reflection with a
 * name filter and a type translator. The static constructor registers the packages once for every
 * test in the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ixdalin.Cctv.VideoApi.Detection;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.Config.DeviceFactory;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Vcs;
using Xunit;

namespace Ixdalin.Tests.ConfigClientDevices
{
    /// <summary>
    /// The config client's device factory (369) as the add-encoder dialog (036) and the RCP+ capabilities reader
    /// (168) use it.
    /// </summary>
    public class DeviceFactoryTests
    {
        /// <summary>
        /// This runs once, before the first test of the class uses the factory, so the core and Vcs
        /// packages are registered before any device is created.
        /// </summary>
        static DeviceFactoryTests()
        {
            RegisterCorePackages.Register();
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
        }

        [Fact]
        public void Encoder_of_a_type_the_dialog_offers_is_created_with_the_types_name_and_a_camera()
        {
            var factory = VcsDeviceFactory.Instance;
            // Single throws unless exactly one listed encoder type has this hardware type.
            var type = factory.ListedEncoderTypesList.Single(d => d.HardwareType == 0x07);
            var created = new List<DeviceDataObject>();
            // The delegate is kept in a variable so the same instance can be removed in finally.
            // The factory is a shared instance, so a leftover handler would collect devices
            // created by other tests.
            Action<DeviceDataObject> onCreated = created.Add;
            factory.OnDeviceCreated += onCreated;
            try
            {
                // Only one camera name is given, so the created encoder's single camera takes it.
                var encoder = (VcsEncoderDeviceDataObject)factory.CreateEncoder(
                    new DeviceDescriptor(type.HardwareType, true, type.VariantId),
                    new DeviceFactoryParam { DisplayName = "Gate", IpAddress = "10.0.0.7", DisplayNames = new DisplayNames(new[] { "Gate cam" }, null, null, null) });

                Assert.Equal("VideoJet X40", type.ToString());
                Assert.Equal(7, encoder.DeviceType);
                Assert.Equal("VideoJet X40", encoder.FriendlyName);
                Assert.Equal("dteVideoJetX40", encoder.VsdkDeviceTypeName);
                Assert.Equal("10.0.0.7", encoder.NetworkAddress);
                Assert.Equal("Gate cam", encoder.Cameras.Cast<VcsCameraDataObject>().Single().DisplayName);
                Assert.True(encoder.HasAudio);
                // The creation event fired once, carrying the same encoder object that was
                // returned.
                Assert.Same(encoder, created.Single());
            }
            finally
            {
                factory.OnDeviceCreated -= onCreated;
            }
        }

        [Fact]
        public void Type_outside_the_table_is_unknown_and_creates_nothing()
        {
            var factory = VcsDeviceFactory.Instance;
            // For an unknown type, the descriptor's text is empty, no variant is found and
            // CreateEncoder returns null rather than throwing.
            var descriptor = new DeviceDescriptor(0x4711, false, 0);
            Assert.False(factory.IsKnownType(0x4711, false, 0));
            Assert.Equal(string.Empty, descriptor.ToString());
            Assert.False(factory.GetVariantId(0x4711, false, out _));
            Assert.Null(factory.CreateEncoder(descriptor, new DeviceFactoryParam { IpAddress = "10.0.0.8" }));
            // A known hardware type with a variant the table does not hold is found through its own variant (168).
            Assert.False(factory.IsKnownType(0x07, false, 3));
            // GetVariantId returns the variant the table holds for that hardware type, and with it
            // the type is known.
            Assert.True(factory.GetVariantId(0x07, false, out int variant) && factory.IsKnownType(0x07, false, variant));
        }

        [Fact]
        public void Created_devices_are_announced_after_suspension_or_dropped()
        {
            var factory = VcsDeviceFactory.Instance;
            // The first listed type that is not the unknown descriptor is used, so creation
            // succeeds.
            var type = factory.ListedEncoderTypesList.First(d => d != UnknownDevice.Descriptor);
            var created = new List<DeviceDataObject>();
            Action<DeviceDataObject> onCreated = created.Add;
            factory.OnDeviceCreated += onCreated;
            try
            {
                // While notification is suspended, the created device is held back. Resuming with
                // true delivers it, while resuming with false drops the held device, so the count
                // stays at one.
                factory.SuspendEventNotification();
                factory.CreateEncoder(type, new DeviceFactoryParam { IpAddress = "10.0.0.9" });
                Assert.Empty(created);
                factory.ResumeEventNotification(true);
                Assert.Single(created);

                factory.SuspendEventNotification();
                factory.CreateEncoder(type, new DeviceFactoryParam { IpAddress = "10.0.0.10" });
                factory.ResumeEventNotification(false);
                Assert.Single(created);
            }
            finally
            {
                factory.OnDeviceCreated -= onCreated;
            }
        }

        [Fact]
        public void Add_encoder_dialog_offers_the_types_its_filter_accepts()
        {
            var translator = new DeviceTypeDataTranslator();
            translator.DeviceTypes.Add(new DeviceTypeData { DeviceTypeId = 0x01, DeviceType = "dteVIPX1" });
            translator.DeviceTypes.Add(new DeviceTypeData { DeviceTypeId = 0x07, DeviceType = "dteVideoJetX40" });
            // Passing true makes a missing assembly or type fail the test here.
            var formType = Type.GetType("Ixdalin.Vms.Client.ConfigClient.VcsEncoder.AddEncoderForm, Ixdalin.Vms.Client.ConfigClient.VcsEncoder", true);
            // The binding flags include non-public, so a non-public constructor taking the filter,
            // the translator and null is also found.
            using (var form = (Form)Activator.CreateInstance(formType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { new NameFilter("dteVIPX1", "dteVideoJetX40"), translator, null }, null))
            {
                // The combo box sorts by the shown names.
                var combo = (ComboBox)formType.GetField("encoderComboBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                // The names are not in insertion order: the name of the type added second comes
                // first.
                Assert.Equal(new[] { "VideoJet X40", "VIP X1" }, combo.Items.Cast<object>().Select(i => i.ToString()).ToArray());
            }
        }

        /// <summary>
        /// The filter accepts device data whose DeviceType exactly equals one of the given names.
        /// </summary>
        private class NameFilter : IDeviceDataPredicate
        {
            private readonly string[] names;
            public NameFilter(params string[] names) { this.names = names; }
            public bool Accepted(IDeviceData deviceData) => names.Contains(deviceData.DeviceType);
        }
    }
}
