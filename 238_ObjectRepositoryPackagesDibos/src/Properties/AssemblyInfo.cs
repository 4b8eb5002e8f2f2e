using System.Runtime.CompilerServices;

// The feature-status verification (145) counts the DiBos server devices.
[assembly: InternalsVisibleTo("Ixdalin.Vms.Core.FeatureStatusVerification")]

// The data access service (022) builds recorder entities of the package's internal recorder types.
[assembly: InternalsVisibleTo("Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService")]
// The central server's DiBos adapter (176) creates its devices from the DiBos data objects.
[assembly: InternalsVisibleTo("Ixdalin.Vms.Server.DibosAdapter")]
// The DiBos dome service (201) builds its dome controls from the DiBos camera and server objects.
[assembly: InternalsVisibleTo("Ixdalin.Vms.Shared.Dome.DiBosDome")]

// The configuration client's network address validator gives DiBos servers their own address type.
[assembly: InternalsVisibleTo("Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator.Imp")]
// The device configuration service (002) finds a DiBos camera's recorder and microphone.
[assembly: InternalsVisibleTo("Ixdalin.Cctv.DeviceApi.Imp")]
// The tree images (147) map the internal DiBos types to their images.
[assembly: InternalsVisibleTo("Ixdalin.Vms.Core.ImageProviders")]
// The device configuration exporter (092) lists the DiBos cameras, relays and inputs.
[assembly: InternalsVisibleTo("Ixdalin.Vms.Config.DeviceConfigExporter")]
// The alarm page (090) lists DiBos cameras as alarm content.
[assembly: InternalsVisibleTo("Ixdalin.Vms.Config.AlarmConfiguration")]
