using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities
{
    /// <summary>
    /// The outcome of setting the initial password of one device.
    /// </summary>
    public class PasswordEnforcementResult
    {
        public PasswordEnforcementResult(string protocol, string networkAddress, bool success)
        {
            Protocol = protocol;
            NetworkAddress = networkAddress;
            Success = success;
        }

        public string Protocol { get; }

        public string NetworkAddress { get; }

        public bool Success { get; }
    }

    /// <summary>
    /// Sets the initial password of devices that have none yet, which ends their password enforcement;
    /// one result per device.
    /// </summary>
    public interface IDisablePasswordEnforcement
    {
        Task<List<PasswordEnforcementResult>> SetInitialPasswordAsync(ConnectionArg[] ipAddresses);
    }
}
