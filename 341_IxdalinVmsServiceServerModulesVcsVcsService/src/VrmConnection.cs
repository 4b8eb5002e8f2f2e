using System;
using System.Collections.Generic;
using Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VrmConnection.Response;

namespace Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VrmConnection
{
    /// <summary>A connection to a VRM's configuration interface: log on, then change configuration keys.</summary>
    public interface IVrmProxy
    {
        void ConfigLogin(Action<VrmResponse> responseCallback);

        void ConfigUpdate(Action<VrmResponse> responseCallback, IDictionary<string, string> newSettings);
    }

    /// <summary>Makes the connection to a VRM from its protocol, address and credentials.</summary>
    public interface IVrmProxyFactory
    {
        IVrmProxy Create(string protocol, string networkAddress, string userName, string password);
    }
}

namespace Ixdalin.Vms.Service.Server.Modules.Vcs.VcsService.VrmConnection.Response
{
    /// <summary>The answer of a VRM to a configuration request.</summary>
    public class VrmResponse
    {
        public VrmResponse(bool success, string status)
        {
            Success = success;
            Status = status;
        }

        public bool Success { get; }

        public string Status { get; }
    }
}
