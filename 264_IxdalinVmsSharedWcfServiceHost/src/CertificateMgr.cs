using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Ixdalin.Vms.Shared.WcfServiceHost
{
    /// <summary>
    /// Makes the certificates of the self-hosted WCF services.
    /// </summary>
    public static class CertificateMgr
    {
        /// <summary>
        /// A new RSA key pair and a certificate for it, signed with itself, for TLS server authentication; returned as
        /// PFX bytes (certificate and private key).
        /// </summary>
        public static byte[] CreateSelfSignedSslTlsServerCertificatePfx(string subjectName, DateTime notBefore, DateTime notAfter)
        {
            using (RSA rsa = RSA.Create(2048))
            {
                var request = new CertificateRequest(subjectName, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                using (X509Certificate2 certificate = request.CreateSelfSigned(notBefore, notAfter))
                {
                    return certificate.Export(X509ContentType.Pfx);
                }
            }
        }
    }
}
