using System;
using System.ServiceModel;
using Ixdalin.Vms.Shared.UserService;
using Ixdalin.Vms.Shared.WebServices.Contracts.Shared;
using Ixdalin.Vms.Shared.WebServices.Contracts.UserPreferences;

namespace Ixdalin.Vms.Shared.Communication.UserPreferencesClient
{
    /// <summary>
    /// Client of a server's user preference service. The endpoint comes from the configuration
    /// entry <see cref="EndpointConfigurationName"/>; "localhost" in its address is replaced by the
    /// server name given to the constructor. Each call opens its own channel and closes it
    /// afterwards (aborts it on failure); faults reach the caller unchanged.
    /// </summary>
    public class UserPreferencesServiceClient : IUserPreferenceService, IVersion, IUserPreferenceAccessor
    {
        public const string EndpointConfigurationName = "UserPreferenceService";

        private readonly ChannelFactory<IUserPreferenceServiceChannel> channelFactory;

        public UserPreferencesServiceClient(string serverName)
        {
            if (string.IsNullOrEmpty(serverName))
            {
                throw new ArgumentNullException("serverName");
            }

            channelFactory = new ChannelFactory<IUserPreferenceServiceChannel>(EndpointConfigurationName);
            EndpointAddress configuredAddress = channelFactory.Endpoint.Address;
            var uri = new UriBuilder(configuredAddress.Uri);
            if (string.Equals(uri.Host, "localhost", StringComparison.OrdinalIgnoreCase))
            {
                uri.Host = serverName;
            }

            channelFactory.Endpoint.Address = new EndpointAddress(uri.Uri, configuredAddress.Identity, configuredAddress.Headers);
        }

        public Version GetVersion()
        {
            return Call(channel => channel.GetVersion());
        }

        public byte[] GetFile(string userId)
        {
            return Call(channel => channel.GetFile(userId));
        }

        public void SetFile(string userId, byte[] userPreferenceData)
        {
            Call(channel =>
            {
                channel.SetFile(userId, userPreferenceData);
                return true;
            });
        }

        private T Call<T>(Func<IUserPreferenceServiceChannel, T> call)
        {
            IUserPreferenceServiceChannel channel = channelFactory.CreateChannel();
            var communicationObject = (ICommunicationObject)channel;
            try
            {
                T result = call(channel);
                communicationObject.Close();
                return result;
            }
            catch
            {
                communicationObject.Abort();
                throw;
            }
        }
    }

    /// <summary>
    /// The operations of the user preference service and its version, on one endpoint.
    /// </summary>
    [ServiceContract]
    public interface IUserPreferenceServiceChannel : IUserPreferenceService, IVersion
    {
    }
}
