/*
 * Holds a user name with a clear-text password; every constructor ends in the (string, string)
 * one. The two static helpers convert between SecureString and string, and the four-eyes and
 * remote user group credentials call them too.
 */
namespace Ixdalin.Vms.Core
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security;

    /// <summary>
    /// A user name with its password. The password is kept as a string because a SecureString
    /// cannot be serialized; SecurePassword hands out a read-only copy.
    /// </summary>
    [Serializable]
    public class PasswordUserCredentials : UserCredentials
    {
        public PasswordUserCredentials(string userName, string password)
            : base(userName)
        {
            Password = password;
        }

        /// <summary>
        /// A null SecureString gives a null password, because ToPlainString returns null for it.
        /// </summary>
        public PasswordUserCredentials(string userName, SecureString securePassword)
            : this(userName, ToPlainString(securePassword))
        {
        }

        public PasswordUserCredentials(System.Net.NetworkCredential credential)
            : this(credential.UserName, credential.Password)
        {
        }

        public string Password { get; }

        /// <summary>
        /// Each read builds a new SecureString from the stored string; the caller owns that
        /// instance.
        /// </summary>
        public SecureString SecurePassword => ToSecureString(Password);

        internal static string ToPlainString(SecureString secureString)
        {
            if (secureString == null)
            {
                return null;
            }

            // Copies the secret into unmanaged memory; the finally block zeroes and frees that
            // memory even if the string conversion throws.
            IntPtr pointer = Marshal.SecureStringToGlobalAllocUnicode(secureString);
            try
            {
                return Marshal.PtrToStringUni(pointer);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
        }

        internal static SecureString ToSecureString(string plain)
        {
            if (plain == null)
            {
                return null;
            }

            var secureString = new SecureString();
            foreach (char c in plain)
            {
                secureString.AppendChar(c);
            }

            // Made read-only so a holder of the returned instance cannot change its characters.
            secureString.MakeReadOnly();
            return secureString;
        }
    }
}
