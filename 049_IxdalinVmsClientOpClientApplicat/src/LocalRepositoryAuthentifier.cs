/*
 * Checks credentials against the main server's locally held repository and reduces the result to
 * two ids, the first user group and the four-eyes group of the returned pair. Either id is
 * Guid.Empty when no group or no pair comes back, and the authentication result is passed through
 * unchanged.
 */
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using System;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{
    public class LocalRepositoryAuthentifier : ILocalRepositoryAuthentifier
    {
        public AuthenticationResult CheckRepositoryCredentials(ICentralServerManager centralServerManager, UserCredentials credentials, out Guid firstUserGroupId,
            out Guid fourEyesPairGroupGuid)
        {
            AuthenticationResult authResult = centralServerManager.CheckLocallyMainServerCredentials(credentials, out _, out var firstUserGroup,
                out _, out var fourEyesPair, out _);
            firstUserGroupId = firstUserGroup?.Id ?? Guid.Empty;
            fourEyesPairGroupGuid = fourEyesPair?.FourEyesGroup.Id ?? Guid.Empty;
            return authResult;
        }
    }
}
