namespace Ixdalin.Vms.Core
{
    using System;
    using System.Security;

    /// <summary>
    /// Two users logging on together (four-eyes principle): the first user's name and password are
    /// those of the base class, the second user's are UserName2 and Password2.
    /// </summary>
    [Serializable]
    public class FourEyesUserCredentials : PasswordUserCredentials
    {
        public FourEyesUserCredentials(string userName, string password, string userName2, string password2)
            : base(userName, password)
        {
            UserName2 = userName2;
            Password2 = password2;
        }

        public FourEyesUserCredentials(string userName, SecureString securePassword, string userName2, SecureString securePassword2)
            : this(userName, ToPlainString(securePassword), userName2, ToPlainString(securePassword2))
        {
        }

        public string UserName2 { get; }

        public string Password2 { get; }

        public SecureString SecurePassword2 => ToSecureString(Password2);
    }
}
