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
        ///     Stores two dummy values
        /// </summary>
        #region

        private const string Dummy1 = "Value1";

        private const string Dummy2 = "Value2";

        #endregion

        public SdkUserCredentials(string user, string password)
        {
            this.Password = this.Encrypt(password ?? string.Empty);

            this.LoginName = this.Encrypt(user ?? string.Empty);
        }

        public SdkUserCredentials(SerializationInfo info, StreamingContext context)
        {
            try
            {
                this.LoginName = info.GetValue(Dummy1, typeof(string)).ToString();

                this.Password = info.GetValue(Dummy2, typeof(string)).ToString();
            }
            catch (Exception)
            {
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
            info.AddValue(Dummy1, this.LoginName);

            info.AddValue(Dummy2, this.Password);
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
