namespace Ixdalin.Vms.Frontend.OpClient.StateService
{
    using System;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Security.Tokens;

    /// <summary>
    /// Provides helper methods for configuring the device state service channel factory.
    /// </summary>
    public static class DeviceStateChannelFactoryHelper
    {
        /// <summary>
        /// Creates a new binding that will be based on the provided binding but adjusts the specific configurations.
        /// </summary>
        /// <param name="binding">The binding to adjust.</param>
        /// <param name="maxClockSkew">
        /// Specifies the allowed clock skew between the client and the service.
        /// For details see <see cref="LocalClientSecuritySettings.MaxClockSkew"/>.
        /// </param>
        /// <returns>The newly created binding.</returns>
        public static Binding CreateBinding(Binding binding, TimeSpan maxClockSkew)
        {
            // Checked up front because the CustomBinding copy below needs a source binding.
            if (binding == null)
            {
                throw new ArgumentNullException(nameof(binding));
            }

            // Works on a copy so the caller's binding is never modified.
            var newBinding = new CustomBinding(binding);
            var transport = newBinding.Elements.Find<TcpTransportBindingElement>();
            if (transport != null)
            {
                // Close idle connections immediately.
                transport.ConnectionPoolSettings.IdleTimeout = TimeSpan.FromMinutes(0);

                // IIS hosted WCF Server will throw exceptions when the same connection is used for authentication of two users in MVS context.
                // This happen because the WCF Server will assume that the security context of the logged in user is not changing.
                // However, in VMS context two users can share the same connection so the issue can happen.
                // So, we are resetting the conneciton after every request to the server. There is no performance impact compared to the auth exceptions.  
                transport.ConnectionPoolSettings.MaxOutboundConnectionsPerEndpoint = 0;
            }

            // The copy is returned whether or not a security element exists, so the transport
            // pool changes made above are kept.
            var security = newBinding.Elements.Find<SecurityBindingElement>();
            if (security != null)
            {
                // The clock skew for the tokens (= built-in tolerance). Default: 5 Minutes
                AdjustLocalClientSettings(security, maxClockSkew);

                // Transport security keeps its tokens under the endorsing supporting tokens, while
                // symmetric security keeps them under the protection token. Both can wrap a secure
                // conversation whose bootstrap element needs the same skew.
                var transportSecurity = security as TransportSecurityBindingElement;
                if (transportSecurity != null)
                {
                    var endpointSupportingTokenParameters = transportSecurity.EndpointSupportingTokenParameters;
                    if (endpointSupportingTokenParameters != null)
                    {
                        var endorsingParameters = endpointSupportingTokenParameters.Endorsing;

                        if (endorsingParameters != null)
                        {
                            foreach (var endorsingParameter in endorsingParameters)
                            {
                                AdjustLocalClientSettings(endorsingParameter, maxClockSkew);
                            }
                        }
                    }
                }
                else
                {
                    var symmetricSecurity = security as SymmetricSecurityBindingElement;
                    if (symmetricSecurity != null)
                    {
                        // Asymmetric and other security elements get only the top-level adjustment
                        // made above.
                        AdjustLocalClientSettings(symmetricSecurity.ProtectionTokenParameters, maxClockSkew);
                    }
                    else
                    {
                        // no special handling needed
                    }
                }

                return newBinding;
            }

            return newBinding;
        }

        /// <summary>
        /// Only secure-conversation tokens have a nested bootstrap binding element, so other token
        /// types are left as they are.
        /// </summary>
        private static void AdjustLocalClientSettings(SecurityTokenParameters securityTokenParameters, TimeSpan maxClockSkew)
        {
            if (securityTokenParameters != null)
            {
                var scstp = securityTokenParameters as SecureConversationSecurityTokenParameters;
                if (scstp != null)
                {
                    AdjustLocalClientSettings(scstp.BootstrapSecurityBindingElement, maxClockSkew);
                }
            }
        }

        private static void AdjustLocalClientSettings(SecurityBindingElement securityBindingElement, TimeSpan maxClockSkew)
        {
            if (securityBindingElement != null)
            {
                securityBindingElement.LocalClientSettings.MaxClockSkew = maxClockSkew;
                // The renewal interval is set to the same value as the skew. For example, a
                // 5-minute skew also renews session keys every 5 minutes.
                securityBindingElement.LocalClientSettings.SessionKeyRenewalInterval = maxClockSkew;
            }
        }
    }
}
