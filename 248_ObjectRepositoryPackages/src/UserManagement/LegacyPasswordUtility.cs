/*
 * Turns a password string into a 16-byte MD5 digest, feeding the hash one byte per UTF-16 code
 * unit instead of using a text encoding.
 */
namespace ObjectRepository.Packages.UserManagement
{
    using System;
    using System.Security.Cryptography;

    /// <summary>
    ///     Class <b>LegacyPasswordUtility</b> for password operations.
    /// </summary>
    [Obsolete(
         "This class was used in the past to calculate MD5 hashes of user passwords." +
         "The class is still needed for migration purposes, tests and backward compatibility " +
         "with existing persisted password hashes in Object Repository." +
         "DO NOT USE this class for new code.")]
    internal static class LegacyPasswordUtility
    {
        /// <summary>
        /// Computes the MD5 hash from a password.
        /// </summary>
        /// <remarks>
        /// This operation calculates MD5 password hashes compatible with VMS DataBase and BIS AccessServer 
        /// We implemented our own Hash instead of calling the System.Text.Encoding.ASCII.GetBytes method
        /// since this would translate any none ANSI chars into ?. By casting the chars into bytes we 
        /// take the lowest 8 bit which was our old solution
        /// </remarks>
        /// <param name="password">password</param>
        /// <returns>MD5 hash of password</returns>
        public static byte[] Md5Hash(string password)
        {
            if (password == null)
            {
                throw new ArgumentNullException("password");
            }
            
            // The cast keeps only the low 8 bits of each char: 'é' (U+00E9) becomes 0xE9, and
            // U+0100 becomes 0x00. An empty string hashes zero bytes.
            char[] chars = password.ToCharArray();
            var bytes = new byte[password.Length];

            for (int i = 0; i < chars.Length; i++)
            {
                bytes[i] = (byte)chars[i];
            }

            // A new MD5 instance is created per call and disposed by the using block, so
            // concurrent callers share no hasher state.
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(bytes);
            }
        }
    }
}
