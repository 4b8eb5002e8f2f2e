using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using Version = Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures.VcsEncoderFirmwareVersion.Version;

namespace Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator
{
    /// <summary>
    /// What the VCS device configurator knows of the encoders it configured (192's VcsDeviceConfigurationProvider),
    /// as the server's modules ask it (174, 192).
    /// </summary>
    public interface IVcsDeviceConfiguration
    {
        Version GetFirmwareVersion(string ipAddress);

        VcsRecordingManagement GetRecordingManagement(IEncoder encoder);
    }
}
