namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{
    using System;
    using Ixdalin.Vms.Core;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    /// <summary>Checks credentials against the client's copy of the main server's configuration.</summary>
    public interface ILocalRepositoryAuthentifier
    {
        AuthenticationResult CheckRepositoryCredentials(ICentralServerManager centralServerManager, UserCredentials credentials, out Guid firstUserGroupId, out Guid fourEyesPairGroupGuid);
    }
}
