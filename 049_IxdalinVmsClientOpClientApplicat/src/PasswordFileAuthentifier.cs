/*
 * Authenticates a user against the locally saved password file. The user record is found on the
 * main server, its profile id selects the stored authentication data, and the given secure
 * password is compared with that data. An unknown user, or data that is not XML authentication
 * data, yields DoesNotExist; a mismatch yields InvalidCredentials and a match Success.
 */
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
            UserDataObject user = userProvider.GetUserDataObjectForUser(centralServerManager, credentials.UserName);
            if (user != null && 
                passwordHelper.GetUserAuthenticationData(user.UserProfile.Id) is XmlAuthenticationData xmlAuthenticationDataObj)
            {
                if (!passwordHelper.DoesPasswordMatch(xmlAuthenticationDataObj, credentials.SecurePassword))
                {
                    return AuthenticationResult.InvalidCredentials;
                }

                return AuthenticationResult.Success;
            }

            return AuthenticationResult.DoesNotExist;
        }
    }
}
