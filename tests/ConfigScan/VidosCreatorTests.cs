/*
 * Checks that the VIDOS creator refuses an NVR on an initial scan when one of its encoders is
 * already in the repository, and accepts the same NVR on a rescan. Investigator answers every
 * investigation synchronously with a fixed list of Encoder objects. CreateEncoder turns each of
 * them into an encoder data object through the Vcs device factory. The test runs inside a
 * repository transaction on a fresh file and rolls it back at the end, so the encoder it adds is
 * never kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixdalin.Cctv.VideoApi.Detection;
using Ixdalin.Cctv.VideoApi.Device;
using Ixdalin.Cctv.VideoApi.Utility.Runner;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator.Imp;
using Ixdalin.Vms.Config.DeviceFactory;
using Ixdalin.Vms.Config.Scan.VidosScan;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Vcs;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using Xunit;

namespace Ixdalin.Tests.ConfigScan
{
    public class VidosCreatorTests
    {
        static VidosCreatorTests()
        {
            RegisterCorePackages.Register();
            global::ObjectRepository.TypeSystem.TypeManager.RegisterPackages(typeof(VcsPackage).Assembly);
        }

        /// <summary>
        /// Device data with a fixed encoder type and ProgID. Only the address varies, and it also
        /// serves as the display name and the URL host.
        /// </summary>
        private class Encoder : IDeviceData
        {
            public Encoder(string ip) { IpAddress = ip; }
            public string IpAddress { get; }
            public string DisplayName => IpAddress;
            public int DeviceTypeId => 0x102;
            public string DeviceType => "dteVideoJet8000";
            public string Description => "";
            public string MacAddress => "";
            public string ProgId => "GCA.VIP.DeviceProxy";
            public StreamProcessingType ProcessingType => default(StreamProcessingType);
            public string Url => "rcpp://" + IpAddress;
            public IEnumerable<string> AllUrls => new[] { Url };
            public bool SupportsHttps { get; set; }
            public bool SupportsAudio => false;
            public string NetworkScanResponseDetails => "";
        }

        /// <summary>Answers one run with the encoders given, as a VIDOS NVR's investigation would.</summary>
        private class Investigator : IDeviceInvestigator, IDeviceInvestigatorFactory
        {
            private readonly IDeviceData[] found;
            public Investigator(params IDeviceData[] found) { this.found = found; }
            public ConnectingData Data { get; set; }
            public event EventHandler Started;
            public event EventHandler<ProgressEventArgs> ProgressChanged;
            public event EventHandler<DoneEventArgs> Done;
            /// <summary>
            /// Raises Started, progress 100 and a successful Done in that order on the caller's
            /// thread, so the run has finished by the time Run returns.
            /// </summary>
            public void Run() { Started?.Invoke(this, EventArgs.Empty); ProgressChanged?.Invoke(this, new ProgressEventArgs(100)); Done?.Invoke(this, new DoneEventArgs(true)); }
            /// <summary>
            /// Throws, so any cancellation during a test shows up as a failure.
            /// </summary>
            public void Cancel() { throw new InvalidOperationException(); }
            public IEnumerable<IDeviceData> GetDeviceDataList() { return found; }
            /// <summary>
            /// Returns itself, so every investigation the creator starts yields the same encoder
            /// list.
            /// </summary>
            public IDeviceInvestigator CreateDeviceInvestigator() { return this; }
        }

        private static EncoderDeviceDataObject CreateEncoder(IDeviceData d)
        {
            // The descriptor takes the device data's type id and audio flag, and the factory
            // parameter takes its address and display name.
            return VcsDeviceFactory.Instance.CreateEncoder(new DeviceDescriptor(d.DeviceTypeId, d.SupportsAudio, 0), new DeviceFactoryParam { IpAddress = d.IpAddress, DisplayName = d.DisplayName });
        }

        [Fact]
        public void Initial_scan_refuses_an_nvr_whose_encoder_is_configured_a_rescan_takes_it()
        {
            string dir = Path.Combine(Path.GetTempPath(), "vidos_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(Path.Combine(dir, "elements.gartevo"));
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    // The encoder already configured. The investigator below also reports this
                    // address, which is what makes the initial scan refuse the NVR.
                    broker.Add(CreateEncoder(new Encoder("127.0.0.21")));
                    IVidosCreator creator = new VidosCreator(broker, new Investigator(new Encoder("127.0.0.22"), new Encoder("127.0.0.21")),
                        CreateEncoder, new NetworkAddressValidator(broker));
                    var results = new List<VidosNvrEventArgs>();

                    // Each run's callback has been invoked by the time RunInvestigation returns.
                    // So results[0] belongs to the initial scan and results[1] to the rescan.
                    Assert.True(creator.RunInvestigation("127.0.0.20", "admin", "pw", VidosScanMode.InitialScan, (s, e) => results.Add(e)));
                    Assert.True(creator.RunInvestigation("127.0.0.20", "admin", "pw", VidosScanMode.Rescan, (s, e) => results.Add(e)));

                    VidosNvrDTO dto;
                    Assert.False(results[0].TryGetVidosNvrDataTransferObject(out dto));
                    Assert.Contains("127.0.0.21", results[0].ErrorReason);
                    Assert.Equal(string.Empty, results[1].ErrorReason);
                    Assert.True(results[1].TryGetVidosNvrDataTransferObject(out dto));
                    var nvr = creator.CreateVidosNvrDataObject(dto);
                    Assert.Equal("127.0.0.20", nvr.NetworkAddress);
                    // The NVR's encoders keep the order in which the investigator listed them: the
                    // new address first, then the configured one.
                    Assert.Equal(new[] { "127.0.0.22", "127.0.0.21" }, nvr.Encoders.Cast<EncoderDeviceDataObject>().Select(e => e.NetworkAddress));
                    // The configured encoder's address yields validation messages.
                    Assert.NotEmpty(creator.ValidateVidosNvr("127.0.0.21"));
                    // Rolling back discards the encoder added at the start of the transaction.
                    broker.Transaction.Rollback();
                }
            }
        }
    }
}
