namespace Ixdalin.Vms.Core
{
    using System;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;

    /// <summary>
    /// Encrypts with the public key of a certificate (the server's SSL certificate, as the client
    /// fetched it) and decrypts with its private key (on the server). The certificate is asked for
    /// at each call, so a renewed certificate is used at once. Text is UTF-8, cipher text Base64.
    /// </summary>
    public class PkiEncryption : IEncryption
    {
        private readonly Func<X509Certificate2> certificateProvider;

        public PkiEncryption(Func<X509Certificate2> certificateProvider)
        {
            this.certificateProvider = certificateProvider;
        }

        public string Encrypt(string plainText)
        {
            using (var rsa = certificateProvider().GetRSAPublicKey())
            {
                return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(plainText), RSAEncryptionPadding.OaepSHA1));
            }
        }

        public string Decrypt(string cipherText)
        {
            using (var rsa = certificateProvider().GetRSAPrivateKey())
            {
                return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(cipherText), RSAEncryptionPadding.OaepSHA1));
            }
        }
    }
}
