using System;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.ServiceModel.Security.Tokens;

namespace Ixdalin.Vms.Shared.Communication.WcfClient
{
    internal static class BindingHelper
    {
        /// <summary>
        /// Always returns a new CustomBinding copy, so the binding passed in is left unchanged.
        /// </summary>
        internal static Binding AdjustLocalClientSettings(Binding binding, TimeSpan maxClockSkew)
        {
            // Special WCF clients are sometimes several days faster than the server (e.g. vmc),
            // so we need to adjust our client side settings not to produce MessageSecurityExceptions (security token expired).
            var customBinding = new CustomBinding(binding);
            var securityBindingElement = customBinding.Elements.Find<SecurityBindingElement>();
            if (securityBindingElement != null)
            {
                // The outer element is adjusted first, then any bootstrap element nested in secure
                // conversation token parameters.
                AdjustLocalClientSettings(securityBindingElement, maxClockSkew);

                // WCF WSHttpBindings client policy assertion can be
                // sometimes several days ahead of the WCF service (e.g. vmc),
                // so the WCF client is not able to receive an expired certificate from
                // the WCF service. That's why we have to ensure that we never
                // expect an expired certificate from the WCF service.
                var transportSecurityBindingElement = securityBindingElement as TransportSecurityBindingElement;
                if (transportSecurityBindingElement != null)
                {
                    // Only endorsing supporting tokens are walked; other supporting token
                    // collections keep their settings.
                    AdjustLocalClientSettings(transportSecurityBindingElement.EndpointSupportingTokenParameters?.Endorsing, maxClockSkew);
                }
                else
                {
                    var symmetricSecurityBindingElement = securityBindingElement as SymmetricSecurityBindingElement;
                    if (symmetricSecurityBindingElement != null)
                    {
                        AdjustLocalClientSettings(symmetricSecurityBindingElement.ProtectionTokenParameters, maxClockSkew);
                    }
                    else
                    {
                        var asymmetricSecurityBindingElement = securityBindingElement as AsymmetricSecurityBindingElement;
                        if (asymmetricSecurityBindingElement != null)
                        {
                            AdjustLocalClientSettings(asymmetricSecurityBindingElement.EndpointSupportingTokenParameters?.Endorsing, maxClockSkew);
                        }
                    }
                }
            }

            // Only TCP transports are changed; other transports keep their pooling settings.
            var transportBindingElement = customBinding.Elements.Find<TcpTransportBindingElement>();
            if (transportBindingElement != null)
            {
                // Having connection pools with infinite life time may result to the "there is no exchange with the server" error
                // when the connection pool gets destroyed by Windows (ConnectionCheck.ConnectionPoolMonitor).
                // That's why we have to disable the connection pooling in order to ensure a good remoting quality.
                // Setting IdleTimeout to zero means immediate disposal. This will defeat the purpose of having a connection cache.
                transportBindingElement.ConnectionPoolSettings.IdleTimeout = TimeSpan.FromMinutes(0);

                // We now set the MaxOutboundConnectionsPerEndpoint also to 0, for better performance.
                transportBindingElement.ConnectionPoolSettings.MaxOutboundConnectionsPerEndpoint = 0;
            }

            return customBinding;
        }

        /// <summary>
        /// A null collection is allowed because the callers pass the result of a null-conditional
        /// read.
        /// </summary>
        private static void AdjustLocalClientSettings(IEnumerable<SecurityTokenParameters> securityTokenParameters, TimeSpan maxClockSkew)
        {
            if (securityTokenParameters == null)
            {
                return;
            }

            foreach (var securityTokenParameter in securityTokenParameters)
            {
                AdjustLocalClientSettings(securityTokenParameter, maxClockSkew);
            }
        }

        /// <summary>
        /// Only secure conversation parameters carry a bootstrap element to adjust; other token
        /// types are left alone.
        /// </summary>
        private static void AdjustLocalClientSettings(SecurityTokenParameters securityTokenParameters, TimeSpan maxClockSkew)
        {
            var secureConversationSecurityTokenParameters = securityTokenParameters as SecureConversationSecurityTokenParameters;
            if (secureConversationSecurityTokenParameters != null)
            {
                AdjustLocalClientSettings(secureConversationSecurityTokenParameters.BootstrapSecurityBindingElement, maxClockSkew);
            }
        }

        private static void AdjustLocalClientSettings(SecurityBindingElement securityBindingElement, TimeSpan maxClockSkew)
        {
            if (securityBindingElement != null)
            {
                securityBindingElement.LocalClientSettings.MaxClockSkew = maxClockSkew;
                // Session key renewal uses the same span as the clock skew, so a skew of two days
                // also means keys are renewed every two days.
                securityBindingElement.LocalClientSettings.SessionKeyRenewalInterval = maxClockSkew;
            }
        }
    }
}
