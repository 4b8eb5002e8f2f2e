/*
 * Changes the signed-in user's password through the central server manager and turns the server's
 * result code into either local updates or a typed exception. The constructor captures the server
 * manager and reads the user profile once. ChangeIt takes the username from the main server's
 * credentials and asks the server to check the old password and set the new one. On success it
 * writes the new password into the host application's first authentication entry, raises the
 * change notification and saves the password to a file keyed by the profile id. Every other result
 * ends in an exception, and rule violations carry the exact result code.
 */
using System;
using System.Security;
using Ixdalin.Vms.Client.OpClient.ChangePassword.Exceptions;
using Ixdalin.Vms.Client.OpClient.ChangePassword.Resources;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using ObjectRepository.Packages.UserManagement;
using System.Windows.Forms;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.UserService;
using log4net;

namespace Ixdalin.Vms.Client.OpClient.ChangePassword
{
    public class ChangePassword : IChangePassword
    {
        private readonly ICentralServerManager centralServerManager;
        /// <summary>
        /// Read once at construction, so the Id used for the password file belongs to the profile
        /// that was current at that moment.
        /// </summary>
        private readonly UserProfileDataObject userProfile;

        private static readonly ILog Logger = LogManager.GetLogger(typeof(Ixdalin.Vms.Client.OpClient.ChangePassword.ChangePassword));

        public ChangePassword(ICentralServerManager centralServerManager, IUserProfileAccessor userProfileAccessor)
        {
            // Both dependencies are checked before any field is set or the profile is read.
            ArgumentGuard.VerifyNullObject(centralServerManager, "centralServerManager");
            ArgumentGuard.VerifyNullObject(userProfileAccessor, "userProfileAccessor");
            this.centralServerManager = centralServerManager;
            this.userProfile = userProfileAccessor.GetUserProfile();
        }

        public void ChangeIt(SecureString oldPassword, SecureString newPassword)
        {
            // The username comes from the main server connection's credentials, not from the
            // stored profile.
            string username = this.centralServerManager.MainServer.CredentialProvider.Credentials.UserName;

            // One server call both validates the old password and applies the new one, and its
            // enum result drives the switch below.
            ChangePasswordResult changePasswordResult = centralServerManager.ValidateAndChangePasswordOfUser(username, oldPassword, newPassword);

            switch (changePasswordResult)
            {
                case ChangePasswordResult.Success:
                    {
                        // If the host application or its authentication data is null, the local
                        // update is skipped and ChangeIt still returns normally, because the
                        // server-side change already succeeded.
                        if ((GuiHost.Application != null) && (GuiHost.Application.AuthenticationData != null))
                        {
                            // we changed the password - update pw in application object 
                            if (GuiHost.Application.AuthenticationData.Count > 0)
                            {
                                // Only the first authentication entry is updated, and the
                                // notification is raised after the assignment so listeners see the
                                // new password.
                                GuiHost.Application.AuthenticationData[0].SecurePassword = newPassword;
                                GuiHost.Application.OnAuthenticationDataChanged();

                                // The file save happens only when the in-memory entry was updated,
                                // and it uses the profile Id captured in the constructor.
                                FileSavePwHelper pwhelper = new FileSavePwHelper();
                                pwhelper.SavePasswordInFile(this.userProfile.Id, newPassword);
                            }
                        }
                    }
                    break;
                case ChangePasswordResult.PasswordIncorrect:
                    // A wrong old password and a locked account each map to their own exception
                    // type, both listed in the interface contract.
                    throw new PasswordIncorrectException("Wrong Password for changing the password");
                case ChangePasswordResult.WrongPasswordTooManyTimes:
                    throw new WrongPasswordTooManyTimesException("User provided wrong password too many times. Account is locked");
                case ChangePasswordResult.NotSupported:
                    // NotSupported is logged at Info level and surfaces as the framework
                    // NotSupportedException.
                    Logger.Info("Operation ChangePasswordOfUser is not supported by the server's Authentication service.");
                    throw new NotSupportedException("Operation ChangePasswordOfUser is not supported by the server's Authentication service.");
                // The three rule violations share one path, and the exception keeps the exact
                // result, so a caller can tell PasswordNotLongEnough apart from
                // PasswordEqualToFormerPassword.
                case ChangePasswordResult.PasswordNotLongEnough:
                case ChangePasswordResult.PasswordNotComplexEnough:
                case ChangePasswordResult.PasswordEqualToFormerPassword:
                    {
                        string exceptionMessage = String.Format("The specified password does not comply with password rules - ChangePasswordResult: {0}", changePasswordResult.ToString());
                        Logger.Info(exceptionMessage);
                        throw new PasswordNotCompliantException(exceptionMessage, changePasswordResult);
                    }
                // Any result not listed above becomes an InvalidOperationException whose message
                // names that result.
                default:
                    throw new InvalidOperationException(String.Format("The attempt to change the password has failed - ChangePasswordResult: {0}", changePasswordResult.ToString()));
            }
        }
    }
}
