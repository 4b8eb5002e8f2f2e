namespace Ixdalin.Vms.Shared.Vcs.RcpCallSequencer.VcsDataStructures.VcsTimeServerProtocol
{
    /// <summary>
    /// The protocol an encoder uses to take its time from the time server.
    /// </summary>
    public enum TimeServerProtocol
    {
        Sntp
    }
}
