/*
 * Lazily creates and caches one repository service client. On first use it builds credentials from
 * the inherited login properties and checks the connection before returning the client.
 * DisposeClient drops the cached client so that the next access reconnects with the credentials
 * current at that point.
 */
using System;
using ObjectRepository.Types;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.WebServices.Contracts.Repository;

namespace ObjectRepository.Vms.Wcf
{
    /// <summary>
    /// Utility methods and properties for the ServiceAccess WCF service
    /// </summary>
    public class WcfRepositoryServiceClient : WcfServiceClient
    {
        #region Member
    	
        private readonly Func<ICredentialProvider, string, string, IClient<IRepositoryService>> clientFactory;
        private IClient<IRepositoryService> client;

        private string serviceName;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WcfRepositoryServiceClient"/> class.
        /// </summary>
        /// <param name="clientFactory">The method used to create new clients.</param>
        /// <param name="serviceName">Name of the service.</param>
        public WcfRepositoryServiceClient(Func<ICredentialProvider, string, string, IClient<IRepositoryService>> clientFactory, string serviceName)
        {
            if (clientFactory == null)
            {
                throw new ArgumentNullException("clientFactory");
            }

            this.clientFactory = clientFactory;
            // A null service name falls back to "RepositoryService".
            this.serviceName = serviceName ?? "RepositoryService";
        }

        #endregion

        /// <summary>
        /// Does nothing when no client is cached, so repeated calls are harmless.
        /// </summary>
        public void DisposeClient()
        {
            if(client != null)
            {
                client.Dispose();
                client = null;
            }
        }

		public IClient<IRepositoryService> Client
		{
			get
			{
				// Credentials are read only here. Changing Username or the four-eyes settings
				// later has no effect until DisposeClient clears the cached client.
				if (client == null)
				{
                    UserCredentials userCredentials;

                    // Resolve credentials
                    if (FourEyesLogin)
                    {
                        // A four-eyes login with no second user sends the first user's name and
                        // password for both users.
                        if (string.IsNullOrWhiteSpace(SecondUsername))
                        {
                            userCredentials = new FourEyesUserCredentials(Username, Password, Username, Password);
                        }
                        else
                        {
                            userCredentials = new FourEyesUserCredentials(Username, Password, SecondUsername, SecondPassword);
                        }
                    }
                    else
                    {
                        userCredentials = new PasswordUserCredentials(Username, Password);
                    }

				    var credentialProvider = new CredentialProvider(userCredentials, ApplicationType);

					client = clientFactory(credentialProvider, serviceName, RemoteIp);
				    // The connection check runs inside a PvcLocalClientLoginScope for the current
				    // application type, and the scope is disposed once the check returns or
				    // throws.
				    using (new PvcLocalClientLoginScope(ApplicationType))
				    {
				        client.Session.CheckConnection();
				    }
				}
				return client;
			}
		}

    }
}
