namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    /// <summary>
    /// The id of this application instance as the wiring gives it; empty for the one instance of a machine (its
    /// servers' files then need no instance subfolder).
    /// </summary>
    public class ApplicationInstanceIdProvider : IApplicationInstanceIdProvider
    {
        public ApplicationInstanceIdProvider(string instanceId)
        {
            InstanceId = instanceId;
        }

        public string InstanceId { get; }
    }
}
