/*
 * Extends ServiceHost so that every endpoint loaded from configuration gets very loose security
 * timing. After the base configuration has built the endpoints, each binding is copied into a
 * CustomBinding. Its security binding element, along with any bootstrap elements nested in
 * secure-conversation token parameters, gets a very large maximum clock skew and session key
 * renewal interval. Bindings without a security element are left as they were. The overloads call
 * each other in the order binding, security element, token parameters, bootstrap element.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security.Tokens;

namespace Ixdalin.Vms.Shared.WcfServiceHost
{
    [ComVisible(false)]
    public class ServiceHostEx : ServiceHost
    {
        #region Private fields (1)

        /// <summary>
        /// Int32.MaxValue milliseconds is 2,147,483,647 ms, about 24.8 days. It is used for both
        /// the clock skew and the key renewal interval.
        /// </summary>
        private static readonly TimeSpan MaxClockSkew = TimeSpan.FromMilliseconds( Int32.MaxValue );

        #endregion Private fields

        #region Construction (1)

        public ServiceHostEx(Type serviceType)
            : base( serviceType )
        {
        }

        #endregion Construction

        #region Protected methods (1)

        protected override void ApplyConfiguration()
        {
            // The base call must run first, because the configured endpoints only exist in
            // Description.Endpoints afterwards.
            base.ApplyConfiguration();
            foreach (ServiceEndpoint serviceEndpoint in this.Description.Endpoints)
            {
                serviceEndpoint.Binding = AdjustLocalServiceSettings( serviceEndpoint.Binding );
            }
        }

        #endregion Protected methods

        #region Private methods (4)

        private static Binding AdjustLocalServiceSettings(Binding binding)
        {
            // The edits are made on the CustomBinding's element collection. That is why the
            // endpoint is given the custom binding whenever a security element was found. Find
            // returns the first SecurityBindingElement, or null if there is none.
            var customBinding = new CustomBinding( binding );
            SecurityBindingElement securityBindingElement = customBinding.Elements.Find<SecurityBindingElement>();
            if (securityBindingElement != null)
            {
                AdjustLocalServiceSettings( securityBindingElement );

                // Transport security is adjusted through its endorsing supporting tokens, and
                // symmetric security through its protection token. Other security element kinds
                // get only the top-level adjustment above.
                var transportSecurityBindingElement = securityBindingElement as TransportSecurityBindingElement;
                if (transportSecurityBindingElement != null)
                {
                    AdjustLocalServiceSettings( transportSecurityBindingElement.EndpointSupportingTokenParameters );
                    AdjustLocalServiceSettings( transportSecurityBindingElement.OptionalEndpointSupportingTokenParameters );
                }
                else
                {
                    var symmetricSecurityBindingElement = securityBindingElement as SymmetricSecurityBindingElement;
                    if (symmetricSecurityBindingElement != null)
                    {
                        AdjustLocalServiceSettings( symmetricSecurityBindingElement.ProtectionTokenParameters );
                    }
                }
                return customBinding;
            }
            else
            {
                return binding;
            }
        }

        /// <summary>
        /// Only the Endorsing collection is walked. Other supporting-token collections are left
        /// unchanged.
        /// </summary>
        private static void AdjustLocalServiceSettings(SupportingTokenParameters supportingTokenParameters)
        {
            if (supportingTokenParameters != null)
            {
                var endorsingTokenParameters = supportingTokenParameters.Endorsing;
                if (endorsingTokenParameters != null)
                {
                    foreach (var endorsingTokenParameter in endorsingTokenParameters)
                    {
                        AdjustLocalServiceSettings( endorsingTokenParameter );
                    }
                }
            }
        }

        /// <summary>
        /// Only secure-conversation parameters carry a bootstrap binding element. Any other token
        /// parameter type is ignored.
        /// </summary>
        private static void AdjustLocalServiceSettings(SecurityTokenParameters securityTokenParameters)
        {
            if (securityTokenParameters != null)
            {
                var secureConversationSecurityTokenParameters = securityTokenParameters as SecureConversationSecurityTokenParameters;
                if (secureConversationSecurityTokenParameters != null)
                {
                    AdjustLocalServiceSettings( secureConversationSecurityTokenParameters.BootstrapSecurityBindingElement );
                }
            }
        }

        private static void AdjustLocalServiceSettings(SecurityBindingElement securityBindingElement)
        {
            // Elements without local service settings are skipped, so no exception is thrown for
            // them.
            if (securityBindingElement != null && securityBindingElement.LocalServiceSettings != null)
            {
                securityBindingElement.LocalServiceSettings.MaxClockSkew = MaxClockSkew;
                securityBindingElement.LocalServiceSettings.SessionKeyRenewalInterval = MaxClockSkew;
            }
        }

        #endregion Private methods
    }
}
