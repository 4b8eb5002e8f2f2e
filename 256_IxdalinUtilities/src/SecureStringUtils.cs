using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// Converts between plain strings and <see cref="SecureString"/>.
    /// </summary>
    public static class SecureStringUtils
    {
        /// <summary>
        /// A read-only secure copy of <paramref name="value"/>.
        /// </summary>
        public static SecureString StringToSecureString(string value)
        {
            var secureString = new SecureString();
            foreach (var c in value ?? string.Empty)
            {
                secureString.AppendChar(c);
            }

            secureString.MakeReadOnly();
            return secureString;
        }

        /// <summary>
        /// The plain text of <paramref name="secureString"/>; the unmanaged copy made on the way is zeroed.
        /// </summary>
        public static string SecureStringToString(SecureString secureString)
        {
            if (secureString == null)
            {
                return null;
            }

            var pointer = IntPtr.Zero;
            try
            {
                pointer = Marshal.SecureStringToGlobalAllocUnicode(secureString);
                return Marshal.PtrToStringUni(pointer);
            }
            finally
            {
                if (pointer != IntPtr.Zero)
                {
                    Marshal.ZeroFreeGlobalAllocUnicode(pointer);
                }
            }
        }
    }
}
