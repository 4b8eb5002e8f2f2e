using System.Collections.Generic;
using System.Net;
using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures;
using ObjectRepository.Packages.Video;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Vms.QualityPreset;
using ObjectRepository.Vms.Recording;
using Version = Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures.VcsEncoderFirmwareVersion.Version;

namespace Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.Configuration
{
    /// <summary>The kind of recorder a VCS device records to (matched by the configurator's capabilities).</summary>
    public enum VcsDeviceRecorderType
    {
        None = 0,
        Local = 1,
        Nvr = 2,
        Vrm = 3,
    }

    /// <summary>A VCS device a configuration job runs on.</summary>
    public interface IVcsDevice
    {
        IPEndPoint NetworkAddress { get; }
        string DeviceType { get; }
        VcsDeviceRecorderType DeviceRecorderType { get; }
        Version FirmwareVersion { get; }
        ChipSet ChipSet { get; }
    }

    /// <summary>A device with coders and their firmware.</summary>
    public interface IVcsCoderDevice
    {
        Version FirmwareVersion { get; }
    }

    /// <summary>An encoder as a configuration job writes it: its cameras, coding and quality presets (1-based).</summary>
    public interface IVcsEncoderDevice : IVcsCoderDevice
    {
        IPEndPoint NetworkAddress { get; }
        object DeviceDataObject { get; }
        IEnumerable<IVcsCameraData> Cameras { get; }
        bool ImageRotated { get; }
        bool SecuredMulticast { get; }
        VideoCodecType CodecType { get; }
        VcsVideoCodecProfileNew CodecProfile { get; }
        IDictionary<int, IQualityPreset> QualityPresetList { get; }
    }
}

namespace Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.Configuration.Jobs
{
    /// <summary>One configuration (or examination) of a device, with what the commands learn on the way.</summary>
    public interface IConfigurationJob
    {
        IVcsDevice Device { get; }
        IVcsEncoderDevice Encoder { get; }
        VcsSpatialResolutionFlag SupportedSdResolutions { get; set; }
        IDictionary<IVcsCameraData, List<VcsBaseOperationMode>> OperationModesPerCamera { get; }
    }
}
