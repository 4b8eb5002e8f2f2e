/*
 * Encrypts text with Rijndael under a key and IV that both come from a password-derived byte
 * stream, and returns the result as Base64. The string overload turns the text into UTF-16 bytes,
 * the byte overload does the encryption, and the string overload encodes the cipher bytes. The key
 * and IV depend only on the password and the fixed salt, so the same text and password always give
 * the same output. The class holds no state and is reached through one shared instance.
 */
namespace Ixdalin.Vms.SDK.Internal
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Implementation of encryption with Rijndael encryption algorithm.
    /// </summary>
    [Serializable]
    internal sealed class AesEncryption
    {
        /// <summary>
        /// Instance of this.
        /// </summary>
        private static readonly AesEncryption SingleInstance;

        /// <summary>
        /// Initializes static members of the <see cref="AesEncryption"/> class.
        /// </summary>
        static AesEncryption()
        {
            // Created once when the type is first used, so every caller shares this one stateless
            // instance.
            SingleInstance = new AesEncryption();
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="AesEncryption"/> class from being created.
        /// </summary>
        private AesEncryption()
        {
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static AesEncryption Instance
        {
            get { return SingleInstance; }
        }

        /// <summary>
        /// Gets the password salt.
        /// </summary>
        /// <returns>Salt bytes.</returns>
        private static byte[] GetPasswordSalt()
        {
            // A new array is built on every call; any matching decryption must use these exact
            // bytes, because they feed into the derived key and IV.
            return new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        }

        /// <summary>
        /// Encrypts the string passed.
        /// </summary>
        /// <param name="pToCrypt">String to crypt.</param>
        /// <param name="pKey">Encryption key.</param>
        /// <returns>Encrypted string.</returns>
        public string Encrypt(string pToCrypt, string pKey)
        {
            // Encoding.Unicode is UTF-16, two bytes per character. A 5-character string gives 10
            // bytes, which padding takes to one 16-byte block, which becomes 24 Base64 characters.
            var encodedInput = Encoding.Unicode.GetBytes(pToCrypt);

            var arrCrypt = this.Encrypt(encodedInput, pKey);

            return Convert.ToBase64String(arrCrypt);
        }

        /// <summary>
        /// Encrypts the bytes passed.
        /// </summary>
        /// <param name="pToCrypt">Bytes to crypt.</param>
        /// <param name="pKey">Encryption key.</param>
        /// <returns>Encrypted bytes.</returns>
        private byte[] Encrypt(byte[] pToCrypt, string pKey)
        {
            var msFinal = new MemoryStream();
            CryptoStream csEncryptedData = null;

            try
            {
                // The two GetBytes calls below read one continuous derived stream in order: the
                // first 32 bytes become the key and the next 16 become the IV. Swapping or
                // reordering the calls changes both values.
                var pderiv = new PasswordDeriveBytes(pKey, GetPasswordSalt());
                Rijndael aes = Rijndael.Create();

                csEncryptedData = new CryptoStream(
                    msFinal,
                    aes.CreateEncryptor(pderiv.GetBytes(32), pderiv.GetBytes(16)), // create encryptor
                    CryptoStreamMode.Write); // indicated that we use this stream to encrypt and write

                // encrypt 
                csEncryptedData.Write(pToCrypt, 0, pToCrypt.Length);
                // Encrypts and writes the padded last block; without this the last partial block
                // would never reach msFinal.
                csEncryptedData.FlushFinalBlock();

                // Read the buffer now, because the finally block closes the stream and its data
                // can no longer be read through it.
                return msFinal.ToArray();
            }
            finally
            {
                // csEncryptedData is still null if key derivation or the encryptor throws first,
                // so only msFinal is closed then.
                if (csEncryptedData != null)
                {
                    csEncryptedData.Close();
                }

                msFinal.Close();
            }
        }
    }
}
