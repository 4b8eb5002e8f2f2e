/*
 * Checks the add-failover-VRM view model against a scan engine factory that only records what it
 * receives. It also checks the network address validator against a broker holding one encoder. The
 * view model is created by reflection from its type name and must start a VRM scan through the
 * factory. It then filters the devices the test pushes into the captured consumer by VRM type, URL
 * scheme and addresses already configured. Its WarningMessage reflects the validator's verdict on
 * NetworkAddress.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Vms.Client.ConfigClient.Scan;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator.Imp;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using Xunit;

namespace Ixdalin.Tests.ConfigClientVrm
{
    /// <summary>
    /// 111's add-failover-VRM view model on the VRM scan it starts (the scan engine reports what it found) and the
    /// configuration client's address validator on a configuration holding one encoder.
    /// </summary>
    public class FailoverVrmTests
    {
        /// <summary>
        /// Create records the category and the consumer so the test can check the scan and feed it
        /// results. It returns itself as the scan handle, and its Dispose does nothing.
        /// </summary>
        private sealed class Engine : IScanEngineFactory, IDisposable
        {
            public IScanResultConsumer Consumer;
            public DeviceCategory Category;
            public IDisposable Create(DeviceCategory deviceCategory, Type targetType, IScanResultConsumer consumer, SynchronizationContext context)
            {
                Category = deviceCategory;
                Consumer = consumer;
                return this;
            }
            public void Dispose() { }
        }

        private sealed class Found : IDeviceData
        {
            public Found(string ip, params string[] urls) { IpAddress = ip; AllUrls = urls; DisplayName = "VRM " + ip; }
            public string DisplayName { get; }
            public string Description => "";
            public string IpAddress { get; }
            public string MacAddress => "";
            public int DeviceTypeId => 0;
            public string DeviceType => "VRM";
            public string ProgId => "";
            public StreamProcessingType ProcessingType => default(StreamProcessingType);
            public string Url => AllUrls.FirstOrDefault();
            public IEnumerable<string> AllUrls { get; }
            public bool SupportsHttps { get; set; }
            public bool SupportsAudio => false;
            public string NetworkScanResponseDetails => "";
        }

        /// <summary>
        /// Wraps a found device as a scan result whose only additional data is its VRM type.
        /// </summary>
        private static ScannedDeviceData Vrm(VrmType type, string ip, params string[] urls)
        {
            return new ScannedDeviceData(new Found(ip, urls), DeviceCategory.Vrm, "VRM", new Dictionary<DeviceProperty, object> { { DeviceProperty.VrmType, type } });
        }

        /// <summary>
        /// Reads a public property by reflection, because the view model and its entries are used
        /// here without their types.
        /// </summary>
        private static object Get(object o, string property)
        {
            return o.GetType().GetProperty(property).GetValue(o);
        }

        [Fact]
        public void Scanned_vrms_of_the_wanted_type_and_scheme_that_are_not_configured_are_offered()
        {
            string dir = Path.Combine(Path.GetTempPath(), "vrm111_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            RegisterCorePackages.Register();
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(Path.Combine(dir, "elements.gartevo"));
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    broker.Add(new VcsEncoderDeviceDataObject { NetworkAddress = "10.0.0.7" });
                    var engine = new Engine();
                    Type type = typeof(Ixdalin.Vms.Config.LoadBalancing.EseriesLoadBalancing).Assembly.GetType("Ixdalin.Vms.Config.Failover.AddFailoverVrmViewModel");
                    // The arguments are the factory, the wanted VRM type Secondary, the wanted
                    // scheme https and a validator over the test broker.
                    object viewModel = Activator.CreateInstance(type, engine, VrmType.Secondary, "https", new NetworkAddressValidator(broker));
                    // The constructor itself must have started the scan, because the category is
                    // checked before anything else happens.
                    Assert.Equal(DeviceCategory.Vrm, engine.Category);

                    engine.Consumer.Add(new[]
                    {
                        Vrm(VrmType.Secondary, "10.0.0.5", "http://10.0.0.5", "https://10.0.0.5:8443"),
                        Vrm(VrmType.Primary, "10.0.0.6", "https://10.0.0.6"),
                        Vrm(VrmType.Secondary, "10.0.0.7", "https://10.0.0.7"),
                        Vrm(VrmType.Secondary, "10.0.0.8", "rcpp://10.0.0.8"),
                    });

                    var offered = ((System.Collections.IEnumerable)Get(viewModel, "ScannedVrms")).Cast<object>();
                    Assert.Equal(new[] { "10.0.0.5:8443" }, offered.Select(e => Get(e, "NetworkAddress")));
                    // Before any address is entered, the warning is an empty string, not null.
                    Assert.Equal(string.Empty, Get(viewModel, "WarningMessage"));
                    // Sets NetworkAddress by reflection and returns the warning that this
                    // produces.
                    Func<string, object> warningFor = address => { type.GetProperty("NetworkAddress").SetValue(viewModel, address); return Get(viewModel, "WarningMessage"); };
                    Assert.Equal("The network address is not valid.", warningFor("10.0.0.5:x"));
                    Assert.Equal("A device with this network address already exists.", warningFor("10.0.0.7"));
                    // A valid address that is not configured gives null, unlike the empty string
                    // shown before any entry.
                    Assert.Null(warningFor("10.0.0.5"));
                }
            }
            // The folder is deleted only after the using blocks have disposed the broker and
            // storage that use it.
            Directory.Delete(dir, true);
        }
    }
}
