/*
 * Finds a user record on the main server by filtering user objects on LoginName and returning the
 * first match as a UserDataObject; the shown callers treat a null result as an unknown user.
 */
using Ixdalin.Vms.Frontend.OpClient.Communication;
using ObjectRepository;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{
    public class UserProvider : IUserProvider
    {
        public UserDataObject GetUserDataObjectForUser(ICentralServerManager centralServerManager, string userName)
        {
            return centralServerManager.MainServer.GetClient<IObjectBroker>()[typeof(UserDataObject)].Filter("LoginName", userName).GetFirst() as UserDataObject;
        }
    }
}
