/*
 * Holds a login name and password that are already encrypted to Base64 by AesEncryption, using the
 * key from GetKey. Custom serialization writes them under neutral keys, and the serialization
 * constructor reads them back unchanged, without decrypting them.
 */
namespace Ixdalin.Vms.SDK.Internal
{
    using System;
    using System.Runtime.Serialization;

#pragma warning disable 1591

    /// <summary>
    /// Types for authentication and serialization are not in the XSD
    /// </summary>
    [Serializable]
    internal sealed class SdkUserCredentials : ISerializable
    {
        public string LoginName;

        public string Password;

        /// <summary>
        ///     The serialization keys of the login name and the password.
        /// </summary>
        #region

        private const string LoginNameKey = "Value1";

        private const string PasswordKey = "Value2";

        #endregion

        public SdkUserCredentials(string user, string password)
        {
            // A null value becomes an empty string, because Encoding.GetBytes rejects null inside
            // the encryption.
            this.Password = this.Encrypt(password ?? string.Empty);

            this.LoginName = this.Encrypt(user ?? string.Empty);
        }

        public SdkUserCredentials(SerializationInfo info, StreamingContext context)
        {
            try
            {
                // A missing key throws SerializationException. A stored null throws at ToString.
                this.LoginName = info.GetValue(LoginNameKey, typeof(string)).ToString();

                this.Password = info.GetValue(PasswordKey, typeof(string)).ToString();
            }
            catch (Exception)
            {
                // Both fields are cleared before the exception is rethrown.
                this.LoginName = null;
                this.Password = null;
                throw;
            }
        }

        public static string GetKey()
        {
            return "YOUR_CREDENTIAL_ENCRYPTION_KEY";
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // These keys must match the ones the serialization constructor reads.
            info.AddValue(LoginNameKey, this.LoginName);

            info.AddValue(PasswordKey, this.Password);
        }

        /// <summary>
        ///     Encypt given string.
        /// </summary>
        /// <param name="stringToEncrypt">String to encrypt.</param>
        /// <returns>Encrypted string.</returns>
        private string Encrypt(string stringToEncrypt)
        {
            return AesEncryption.Instance.Encrypt(stringToEncrypt, GetKey());
        }
    }

#pragma warning restore 1591
}
