namespace Ixdalin.Vms.Config.StreamingGateway.Scan
{
    /// <summary>
    /// Makes the scanners that read a video streaming gateway's lines (045's gateway scan hands it on; no file calls
    /// a member, and no file implements it).
    /// </summary>
    public interface IStreamingGatewayScannerFactory
    {
    }
}
