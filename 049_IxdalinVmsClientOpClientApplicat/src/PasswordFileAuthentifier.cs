using Ixdalin.HostApplication.Api;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport
{
    public class PasswordFileAuthentifier : IPasswordFileAuthentifier
    {
        public AuthenticationResult AuthenticateToPasswordFile(IUserProvider userProvider, ICentralServerManager centralServerManager, PasswordUserCredentials credentials)
        {
            var passwordHelper = new FileSavePwHelper();
            XmlPasswordFileData passWdFile = passwordHelper.GetAuthenticationDataFromFile();
            UserDataObject user = userProvider.GetUserDataObjectForUser(centralServerManager, credentials.UserName);
            if (user != null && 
                passWdFile.TryFindAuthenticationData(user.UserProfile.Id, out var xmlAuthenticationDataObj))
            {
                if (!passwordHelper.IsPwSameAsHash(credentials.SecurePassword, xmlAuthenticationDataObj.MD5PasswordHash))
                {
                    return AuthenticationResult.InvalidCredentials;
                }

                return AuthenticationResult.Success;
            }

            return AuthenticationResult.DoesNotExist;
        }
    }
}
