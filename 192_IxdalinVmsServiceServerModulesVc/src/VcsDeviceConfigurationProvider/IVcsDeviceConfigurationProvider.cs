/*
 * Declares where configurator commands record which coder instance serves a camera's stream on an
 * encoder. It also declares the event data that pairs an encoder's address with its firmware
 * version.
 */
using System;
using System.Net;
using Version = Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures.VcsEncoderFirmwareVersion.Version;

namespace Ixdalin.Vms.Service.Server.Modules.Vcs.VcsDeviceConfigurator.Impl.VcsDeviceConfigurationProvider
{
    /// <summary>Where the configurator's commands register what they read from an encoder.</summary>
    public interface IVcsDeviceConfigurationProvider
    {
        void RegisterCoderInstance(IPEndPoint ipAddress, int cameraIndex, int streamNo, int coderInstance);
    }

    /// <summary>
    /// Immutable: the constructor sets both values once, and they are exposed read-only.
    /// </summary>
    public class FirmwareVersionChangedEventArgs : EventArgs
    {
        public FirmwareVersionChangedEventArgs(IPEndPoint ipAddress, Version version)
        {
            IpAddress = ipAddress;
            Version = version;
        }

        public IPEndPoint IpAddress { get; }

        public Version Version { get; }
    }
}
