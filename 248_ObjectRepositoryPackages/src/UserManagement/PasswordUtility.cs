/*
 * Hashes password strings to MD5 digests and compares digests byte by byte. Both compare overloads
 * end in CompareMd5Imp, and the string overload hashes first through EncryptMd5Imp, so a digest
 * stored from EncryptPasswordMd5 matches only the same string. Null inputs make comparisons return
 * false rather than throw.
 */
using System;
using System.Security.Cryptography;

namespace ObjectRepository.Packages.UserManagement
{
    public static class PasswordUtility
    {
        public static bool ComparePasswordMd5(string password, byte[] encryptedPassword)
        {
            if (encryptedPassword == null || password == null)
            {
                return false;
            }

            byte[] hash = EncryptMd5Imp(password);
            return CompareMd5Imp(encryptedPassword, hash);
        }

        public static bool ComparePasswordMd5(byte[] encryptedPassword1, byte[] encryptedPassword2)
        {
            if (encryptedPassword1 == null || encryptedPassword2 == null)
            {
                return false;
            }

            return CompareMd5Imp(encryptedPassword1, encryptedPassword2);
        }

        public static byte[] EncryptPasswordMd5(string password)
        {
            if (password == null)
            {
                throw new ArgumentNullException("password");
            }

            return EncryptMd5Imp(password);
        }

        public static bool IsPasswordEmpty(byte[] encryptedPassword)
        {
            // A null digest counts as empty, as does the digest of the empty string, which is the
            // hash of zero bytes.
            return (encryptedPassword == null || ComparePasswordMd5(string.Empty, encryptedPassword));
        }

        private static byte[] EncryptMd5Imp(string str)
        {
            char[] msg = str.ToCharArray();
            byte[] data = new byte[str.Length];

            for (int i = 0; i < msg.Length; i++)
            {
                // Each char keeps only its low 8 bits, so 'A' (0x41) gives byte 0x41, while
                // characters above 0xFF lose their high byte.
                data[i] = (byte)msg[i];
            }

            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(data);
            }
        }

        private static bool CompareMd5Imp(byte[] encryptedPassword1, byte[] encryptedPassword2)
        {
            // Arrays of different lengths fail here before any indexing, so the loop never reads
            // past the shorter array.
            if (encryptedPassword1.Length != encryptedPassword2.Length)
            {
                return false;
            }

            for (int i = 0; i < encryptedPassword1.Length; i++)
            {
                if (encryptedPassword1[i] != encryptedPassword2[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
