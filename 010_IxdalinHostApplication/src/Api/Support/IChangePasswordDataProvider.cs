using System.Collections.Generic;

namespace Ixdalin.HostApplication.Api.Support
{
    /// <summary>
    /// Collects a new password for UserName, usually in a dialog; ChangedPasswords lists each
    /// password changed through it.
    /// </summary>
    public interface IChangePasswordDataProvider
    {
        string UserName { get; set; }

        string OldPassword { get; }

        string NewPassword { get; }

        string RepeatPassword { get; }

        bool PasswordChanged { get; }

        IEnumerable<ChangedPassword> ChangedPasswords { get; }

        /// <summary>
        /// Returns false when the user cancelled.
        /// </summary>
        bool CollectChangePasswordData();
    }

    public class ChangedPassword
    {
        public ChangedPassword(string userName, string newPassword)
        {
            UserName = userName;
            NewPassword = newPassword;
        }

        public string UserName { get; }

        public string NewPassword { get; }
    }
}
