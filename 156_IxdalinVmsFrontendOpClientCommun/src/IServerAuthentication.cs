/*
 * Per-server authentication contract: settable credentials, the user profile and user group id, a
 * local authentication check for network servers, and creation of a profile client.
 */
namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    using System;

    using Ixdalin.Vms.Core;
    using Ixdalin.Vms.Shared.UserService;

    public interface IServerAuthentication
    {
        UserCredentials Credentials { get; set; }

        IUserProfile OperatorClientUserProfile { get; }

        Guid UserGroupId { get; }

        AuthenticationResult LocalAuthenticationForNetworkServer();

        ISingleSiteClient CreateOperatorClientUserProfile();
    }
}
