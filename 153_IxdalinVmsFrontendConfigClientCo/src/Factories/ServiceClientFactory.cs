/*
 * Creates authenticated WCF clients for the configuration client. The credentials come from the
 * first entry of the supplied authentication data. Each Create call checks the power-viewer mode
 * delegate. In power-viewer mode a login-scoped client is created; otherwise a standard
 * authenticated client is created. Both use ConfigurationMode.RemoteIp.
 */
using System;
using Ixdalin.Configuration;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Interfaces;
using Ixdalin.Vms.Shared.Communication.Client;
using Ixdalin.Vms.Shared.Communication.WcfClient;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Factories
{
	public class ServiceClientFactory : IServiceClientFactory
	{
		private readonly AuthenticationData authenticationData;
		/// <summary>
		/// Evaluated on every Create call, so a mode change affects clients created afterwards.
		/// </summary>
		private readonly Func<bool> isPowerViewerMode;

		/// <summary>
		/// Hands the credentials and application type to the WCF client. HasInvalidUserCredentials
		/// is left settable for consumers of the provider.
		/// </summary>
		private sealed class CredentialProvider : ICredentialProvider
		{
			public CredentialProvider(UserCredentials credentials, AuthApplicationType applicationType)
			{
				Credentials = credentials;
				ApplicationType = applicationType;
			}

			public UserCredentials Credentials { get; private set; }
			public bool HasInvalidUserCredentials { get; set; }
			public AuthApplicationType ApplicationType { get; private set; }
		}

		public ServiceClientFactory(Func<bool> isPowerViewerMode, AuthenticationData authenticationData)
		{
			this.authenticationData = authenticationData;
			this.isPowerViewerMode = isPowerViewerMode;
		}

		public ServiceClientFactory(AuthenticationData authenticationData)
		{
			this.authenticationData = authenticationData;
			// Without a mode delegate, clients are always created in non-power-viewer mode.
			this.isPowerViewerMode = () => false;
		}

		public IClient<TWcfContract> Create<TWcfContract>(string endpointConfigName)
		{
			// Checked before authenticationData[0] is read. Only that first entry's user name and
			// password are used.
			if(authenticationData.Count == 0)
			{
				throw new ArgumentException("The provided authentication data is empty.");
			}

			if(string.IsNullOrEmpty(endpointConfigName))
			{
				throw new ArgumentException("Endpoint name is null or empty.", "endpointConfigName");
			}

			// A new provider is built for each client, so HasInvalidUserCredentials set on one
			// client does not carry over to another.
			var credentialProvider = new CredentialProvider(
				new PasswordUserCredentials(authenticationData[0].UserName, authenticationData[0].Password),
				AuthApplicationType.ConfigClient);

			return isPowerViewerMode()
				? WcfClientFactory.CreatePowerViewerLoginScopedWcfClient<TWcfContract>(credentialProvider, endpointConfigName, ConfigurationMode.RemoteIp)
				: WcfClientFactory.CreateAuthenticatedWcfClient<TWcfContract>(credentialProvider, endpointConfigName, ConfigurationMode.RemoteIp);
		}
	}
}
