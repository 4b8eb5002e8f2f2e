/*
 * Decides whether a user may close the operator client: the user record is looked up on the main
 * server through the shared static user provider, an unknown user is always refused, and otherwise
 * the user permissions service decides for that user's group.
 */
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using Ixdalin.Vms.Shared.UserService;
using ObjectRepository.Packages.Core;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{
    public class ClosingPermissionValidator : IClosingPermissionValidator
    {
        public bool HasClosingPermission(string userName)
        {
            var centralServerManager = ServiceProvider.GetObject<ICentralServerManager>("CentralServerManager");
            var user = OperatorClientCredentialValidator.userProvider.GetUserDataObjectForUser(centralServerManager, userName);
            return user != null && ServiceProvider.GetObject<IUserPermissions>("UserPermissions").CloseOperatorClientForUser(user.UserGroup);
        }
    }
}
