using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.IdentityModel.Selectors;
using System.Security.Cryptography.X509Certificates;
using Ixdalin.Configuration;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.WebServices.Contracts.AuthenticationService;
using Ixdalin.Vms.Shared.Communication.WcfClient;
using AuthApplicationType = Ixdalin.Vms.Core.AuthApplicationType;

namespace Ixdalin.Vms.Client.Shared.Authentication
{
    /// <summary>
    /// Provides an encryption for a pki user authentication service.
    /// </summary>
    public class AuthenticationServicePkiEncryptionProvider
    {
        private const string AuthenticationServiceClientEndPoint = "AuthenticationServiceClientEndPoint";

        /// <summary>
        /// Provides a PkiEncryption object to decrypt the pki user authentication username and password
        /// </summary>
        public static IEncryption GetEncryption()
        {
            // Uses the address held in ConfigurationMode.RemoteIp and no port mapping.
            return GetEncryption(ConfigurationMode.RemoteIp, null);
        }

        /// <summary>
        /// Use the AuthenticationService to connect to and fetch the server certificate. The client will abort the connection after fetching the certificate.
        /// </summary>
        /// <returns>A new PkiEncryption instance. The encryption can be used for encrypting the credentials for the user authentication.</returns>
        public static IEncryption GetEncryption(string centralServerAddress, IVmsServicePortMapping portMapping)
        {
            // Written by the validator callback through the closure. If it is still null
            // afterwards, no certificate passed validation.
            X509Certificate2 serverSslCertificate = null;

            Action<ServiceEndpoint> applyEndpointBehaviors = endpoint =>
            {
                ClientCredentials credentials = endpoint.Behaviors.Find<ClientCredentials>();
                // Without a configured SSL authentication section, the fetch validates with chain
                // trust.
                var connectingSslCertificateValidationMode = credentials.ServiceCertificate.SslCertificateAuthentication?.CertificateValidationMode
                                                     ?? X509CertificateValidationMode.ChainTrust;

                // Carries the configured mode so the original check still runs inside the custom
                // validator.
                var fetchServerSslCertificateValidator = new FetchServerSslCertificateValidator
                                                         {
                                                             ConfiguredMode = connectingSslCertificateValidationMode
                                                         };

                fetchServerSslCertificateValidator.ConfiguredCustomValidator = credentials?.ServiceCertificate.SslCertificateAuthentication?.CustomCertificateValidator;
                // After this, the configured authentication is replaced by this validator, so
                // every handshake on this endpoint ends in it.
                fetchServerSslCertificateValidator.OnCertificateFetched = x => serverSslCertificate = x;

                // Redefine client's service certificate
                credentials.ServiceCertificate.SslCertificateAuthentication = new X509ServiceCertificateAuthentication
                {
                    CertificateValidationMode = X509CertificateValidationMode.Custom,
                    CustomCertificateValidator = fetchServerSslCertificateValidator
                };
            };

            // Empty placeholder credentials are enough, because the validator aborts the
            // connection once it has the certificate.
            var credentialProvider = new CredentialProvider();

            // Runs on the channel factory, so the behavior is swapped before any connection is
            // made.
            var changeEndpointAddress = new Func<ChannelFactory<IAuthenticationService>, ChannelFactory<IAuthenticationService>>(factory =>
            {
                applyEndpointBehaviors(factory.Endpoint);

                return factory;
            });

            // The connection check serves only to run the handshake that reaches the validator.
            using (IClient<IAuthenticationService> client = WcfClientFactory.CreateAuthenticatedWcfClient<IAuthenticationService>(credentialProvider, AuthenticationServiceClientEndPoint, centralServerAddress, portMapping, changeEndpointAddress))
            {
                // here the AuthenticationService is instantiated using the endpoint "AuthenticationServiceClientEndPoint"
                // but the endpoint's behavior is overridden
                // because the origin endpoint's behavior is customized on server side so it is not applicable on client side
                client.Session.CheckConnection();
            }

            // Either validation failed or the validator never ran, and both are treated as
            // cancellation.
            if (serverSslCertificate == null)
            {
                throw new OperationCanceledException();
            }

            // The getter always returns the certificate fetched here.
            return new PkiEncryption(() => serverSslCertificate);
        }

        #region Inner classes

        /// <summary>
        /// ApplicationType has no setter or initializer, so it always reports the enum's default
        /// value.
        /// </summary>
        private class CredentialProvider : ICredentialProvider
        {
            public bool HasInvalidUserCredentials { get; set; }

            public AuthApplicationType ApplicationType
            {
                get;
            }

            public UserCredentials Credentials { get; } = new PasswordUserCredentials(string.Empty, string.Empty);
        }

        /// <summary>
        /// A special X509CertificateValidator to fetch the ssl certificate from the video server and abort the connection.
        /// The certificate is first validated according to the configured validation mode.
        /// </summary>
        private class FetchServerSslCertificateValidator : X509CertificateValidator
        {
            public X509CertificateValidationMode ConfiguredMode { get; set; }

            public Action<X509Certificate2> OnCertificateFetched { get; set; }

            public X509CertificateValidator ConfiguredCustomValidator { get; set; }

            /// <summary>
            /// Modes not listed, such as None, skip the check and go straight to the fetch.
            /// </summary>
            public override void Validate(X509Certificate2 certificate)
            {
                switch (ConfiguredMode)
                {
                    case X509CertificateValidationMode.ChainTrust:
                        ChainTrust.Validate(certificate);
                        break;
                    case X509CertificateValidationMode.PeerOrChainTrust:
                        PeerOrChainTrust.Validate(certificate);
                        break;
                    case X509CertificateValidationMode.PeerTrust:
                        PeerTrust.Validate(certificate);
                        break;
                    case X509CertificateValidationMode.Custom:
                        if (ConfiguredCustomValidator != null)
                        {
                            ConfiguredCustomValidator.Validate(certificate);
                        }
                        else
                        {
                            // Custom without a configured validator falls back to chain trust.
                            ChainTrust.Validate(certificate);
                        }

                        break;
                }

                // Reached only after the check passed, since each check throws on failure. The
                // throw then always rejects the connection once the certificate is captured.
                OnCertificateFetched(certificate);
                throw new OperationCanceledException();
            }
        }

        #endregion
    }
}
