namespace Ixdalin.Vms.Shared.WcfServiceHost
{
    /// <summary>
    /// A service host manager that can be stopped without waiting for it.
    /// </summary>
    public interface IServiceHostMgr
    {
        void StopAsynchronously();
    }
}
