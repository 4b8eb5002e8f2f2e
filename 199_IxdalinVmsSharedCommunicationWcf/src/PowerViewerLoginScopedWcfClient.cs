using System;
using System.ServiceModel;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.Communication.Client;

namespace Ixdalin.Vms.Shared.Communication.WcfClient
{
    /// <summary>
    /// A WCF client that makes a login into the Ixdalin VMS if the Ixdalin VMS is local.
    /// </summary>
    /// <typeparam name="TWcfContract"/>
    internal class PowerViewerLoginScopedWcfClient<TWcfContract> : AuthenticatedWcfClient<TWcfContract>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="credentialProvider"/>
        /// <param name="configuredChannelFactoryCreator"></param>
        public PowerViewerLoginScopedWcfClient(ICredentialProvider credentialProvider, Func<ChannelFactory<TWcfContract>> configuredChannelFactoryCreator)
            : base(credentialProvider, configuredChannelFactoryCreator)
        {
        }

        /// <summary>
        /// <see cref="WcfClient{TWcfContract}.CreateSession"/>
        /// </summary>
        /// <param name="contract"/>
        /// <param name="endPointDebugName"/>
        /// <returns/>
        protected override ISession<TWcfContract> CreateSession(TWcfContract contract, string endPointDebugName)
        {
            // The base session is built first so the login scope below only wraps the connection
            // check, not session construction.
            ISession<TWcfContract> result = base.CreateSession(contract, endPointDebugName);

            // login into the Ixdalin VMS if it is local, so we can do a many requests e.g. in a linq query
            using (new PvcLocalClientLoginScope(credentialProvider.ApplicationType))
            {
                // The result of CheckConnection is ignored; a failed check leaves the session
                // returned unauthenticated, and the next call on it tries again.
                result.CheckConnection();
            }

            return result;
        }
    }
}
