using System;
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Client.OpClient.ChangePassword.Exceptions
{
    /// <summary>
    /// Password too many times 
    /// </summary>
    public class WrongPasswordTooManyTimesException : ApplicationException
    {

        /// <summary>
        /// Default constructor
        /// </summary>
        public WrongPasswordTooManyTimesException(string message) : base(message) {}

    }

    /// <summary>
    /// The provided password is incorrect (e.g. for the old
    /// password provided when trying to change the password)
    /// </summary>
    public class PasswordIncorrectException : ApplicationException
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public PasswordIncorrectException(string message) : base(message) {}
    }

    /// <summary>
    /// The specified password doesn't comply with the password rules
    /// </summary>
    public class PasswordNotCompliantException : Exception
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public PasswordNotCompliantException(string message, ChangePasswordResult changePasswordResult)
            : base(message) 
        {
            // Kept so the UI can tell a too-short, too-simple or reused password apart without
            // parsing the message.
            this.ChangePasswordResult = changePasswordResult;
        }

        /// <summary>
        /// Get the change password result
        /// </summary>
        public ChangePasswordResult ChangePasswordResult { get; private set; }
    }
}
