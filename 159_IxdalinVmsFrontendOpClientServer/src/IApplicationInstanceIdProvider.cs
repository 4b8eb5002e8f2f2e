namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    /// <summary>
    /// The id of this application instance; a non-empty id gives the instance its own folder of
    /// server configuration files.
    /// </summary>
    public interface IApplicationInstanceIdProvider
    {
        string InstanceId { get; }
    }
}
