/*
 * Reads a SecureString out as UTF-8 bytes, passes them to one of the engine's byte-array methods,
 * and wipes every plain copy once that call returns or throws. Hash and Compare differ only in the
 * delegate they hand to WithBytes.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Ixdalin.Vms.Shared.Cryptography
{
    /// <summary>
    /// <see cref="IHashEngine"/> on a <see cref="SecureString"/>: the password is read as UTF-8 bytes, as the string
    /// forms do, and the plain copies are cleared afterwards.
    /// </summary>
    public static class HashEngineExtensions
    {
        public static string Hash(this IHashEngine hashEngine, SecureString password)
        {
            return WithBytes(password, hashEngine.Hash);
        }

        public static PasswordComparisonResult Compare(this IHashEngine hashEngine, SecureString password, string passwordHashString)
        {
            return WithBytes(password, bytes => hashEngine.Compare(bytes, passwordHashString));
        }

        /// <summary>
        /// The result of use is computed before the finally block runs, so the engine always works
        /// on a buffer that has not yet been cleared.
        /// </summary>
        private static T WithBytes<T>(SecureString password, Func<byte[], T> use)
        {
            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }

            var chars = new char[password.Length];
            byte[] bytes = null;
            // Unmanaged UTF-16 copy; Length counts chars, so the Marshal.Copy below reads exactly
            // the password's characters into chars.
            IntPtr unmanaged = Marshal.SecureStringToGlobalAllocUnicode(password);
            try
            {
                Marshal.Copy(unmanaged, chars, 0, chars.Length);
                bytes = Encoding.UTF8.GetBytes(chars);
                return use(bytes);
            }
            finally
            {
                // All three copies are cleared even when use throws; bytes is still null if
                // GetBytes never ran, hence the check.
                Marshal.ZeroFreeGlobalAllocUnicode(unmanaged);
                Array.Clear(chars, 0, chars.Length);
                if (bytes != null)
                {
                    Array.Clear(bytes, 0, bytes.Length);
                }
            }
        }
    }
}
