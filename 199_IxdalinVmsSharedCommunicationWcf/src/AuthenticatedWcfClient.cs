/*
 * Builds WCF client channels that carry the caller's credentials, and wraps each channel in a
 * session that authenticates on first use. CreateChannel writes the credential provider's current
 * credentials onto the shared channel factory before the base class creates the channel.
 * CreateSession tells the session whether those credentials are remote-user-group ones.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Security.Principal;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;

namespace Ixdalin.Vms.Shared.Communication.WcfClient
{
    internal class AuthenticatedWcfClient<TWcfContract> : WcfClient<TWcfContract>
    {
        protected readonly ICredentialProvider credentialProvider;

        /// <summary>
        /// The factory creator runs once, here, so every channel of this client comes from the same
        /// factory, and CreateChannel rewrites its credential settings each time.
        /// </summary>
        public AuthenticatedWcfClient(ICredentialProvider credentialProvider, Func<ChannelFactory<TWcfContract>> configuredChannelFactoryCreator)
            : base(configuredChannelFactoryCreator())
        {
            this.credentialProvider = credentialProvider;
        }

        protected override ISession<TWcfContract> CreateSession(TWcfContract contract, string endPointDebugName)
        {
            return new AuthenticatedWcfSession<TWcfContract>(this,
                                                             contract,
                                                             credentialProvider.Credentials is Core.RemoteUserGroupCredentials,
                                                             endPointDebugName,
                                                             traceAccumulator);
        }

        protected override TWcfContract CreateChannel()
        {
            // For Windows credentials, only the impersonation level on the endpoint's
            // ClientCredentials behavior is set. Every other credential type goes through
            // SetClientCredentials with the converted application type and credentials.
            if (credentialProvider.Credentials is WindowsUserCredentials)
            {
                ConfiguredChannelFactory.Endpoint.Behaviors.Find<ClientCredentials>().Windows.AllowedImpersonationLevel = TokenImpersonationLevel.Impersonation;
            }
            else
            {
                ClientCredentialsHelper.SetClientCredentials(ConfiguredChannelFactory,
                                                             AuthenticationTypeConverter.Convert(credentialProvider.ApplicationType),
                                                             AuthenticationTypeConverter.ConvertToWcf(credentialProvider.Credentials));
            }

            return base.CreateChannel();
        }
    }
}
