using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Ixdalin.Utilities
{
    /// <summary>
    /// Symmetric encryption of short strings, e.g. command line arguments handed to another program
    /// that knows the same key.
    /// </summary>
    public static class StringEncryption
    {
        /// <summary>
        /// Encrypts <paramref name="plainText"/> (UTF-8) with AES, using the 16 bytes of <paramref name="key"/>
        /// as the key and a random initialization vector. The result is the Base64 text of the vector
        /// followed by the cipher text.
        /// </summary>
        public static string Encrypt(string plainText, Guid key)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key.ToByteArray();
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var cryptoStream = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var data = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
                        cryptoStream.Write(data, 0, data.Length);
                        cryptoStream.FlushFinalBlock();
                        return Convert.ToBase64String(output.ToArray());
                    }
                }
            }
        }
    }
}
