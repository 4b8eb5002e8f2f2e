using Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures.VcsTimeServerProtocol;

namespace Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.TimeService
{
    /// <summary>
    /// The time server the encoders are set to: its address (empty when none is configured) and
    /// the protocol they reach it with.
    /// </summary>
    public interface ITimeServiceSettingsProvider
    {
        (string timeServerAddress, TimeServerProtocol protocol) GetSettings();
    }
}
