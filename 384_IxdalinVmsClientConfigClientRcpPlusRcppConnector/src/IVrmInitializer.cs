namespace Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector
{
    /// <summary>
    /// Prepares the VRM the Config Wizard's device passwords page works with (the page only holds it; no member of it
    /// is called in the files).
    /// </summary>
    public interface IVrmInitializer
    {
    }
}
