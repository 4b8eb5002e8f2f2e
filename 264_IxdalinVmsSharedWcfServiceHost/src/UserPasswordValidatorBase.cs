using System.IdentityModel.Selectors;
using System.Security.Principal;
using Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService;

namespace Ixdalin.Vms.Shared.WcfServiceHost
{
    /// <summary>
    /// A WCF user name/password validator whose validation also yields the caller's authentication data;
    /// WCF's Validate keeps that data for <see cref="WcfAuthenticationData.Current"/>. A refused logon throws
    /// (a FaultException naming the result).
    /// </summary>
    public abstract class UserPasswordValidatorBase : UserNamePasswordValidator
    {
        public abstract WcfAuthenticationData ValidateWithResult(string userName, string password);

        public abstract WcfAuthenticationData ValidateWindowsUser(WindowsIdentity windowsIdentity, AuthApplicationType authApplicationType);

        public override void Validate(string userName, string password)
        {
            WcfAuthenticationData.Register(userName, ValidateWithResult(userName, password));
        }
    }
}
