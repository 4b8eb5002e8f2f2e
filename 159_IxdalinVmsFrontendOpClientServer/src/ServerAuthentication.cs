/*
 * Holds one server proxy's logon state: the credentials set from outside, the user group chosen
 * from the group ids the server granted, and the OperatorClientUserProfile built from them. A
 * profile is made either straight from that state by CreateOperatorClientUserProfile or, for a
 * network server, after AuthenticationHelper checks the credentials against the configuration
 * reached through the proxy's IObjectBroker. SetGroupIds or a successful local check should come
 * before a profile is built, because the profile takes UserGroupId as it stands at that moment.
 */
namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    using System;
    using Ixdalin.Vms.Core;
    using Ixdalin.Vms.Core.UserAuthenticationCommon;
    using Ixdalin.Vms.Core.UserAuthenticationLdap;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using Ixdalin.Vms.Shared.UserService;
    using ObjectRepository;
    using ObjectRepository.Packages.Core;
    using ObjectRepository.Packages.UserManagement;
    using ObjectRepository.Types;

    /// <summary>
    /// The logon of one server proxy: the user's credentials, the user group the server granted (the four-eyes
    /// pair's group where there is one) and the user profile made from them; a network server's logon is checked
    /// against its local configuration.
    /// </summary>
    public class ServerAuthentication : IServerAuthentication
    {
        private readonly ICentralServerProxy serverProxy;
        private OperatorClientUserProfile userProfile;

        public ServerAuthentication(ICentralServerProxy serverProxy)
        {
            this.serverProxy = serverProxy;
        }

        public UserCredentials Credentials { get; set; }

        public IUserProfile OperatorClientUserProfile => userProfile;

        public Guid UserGroupId { get; private set; }

        public Guid ProfileId { get; private set; }

        public void SetGroupIds(Guid firstUserGroupId, Guid fourEyesPairGroupGuid)
        {
            // A non-empty four-eyes pair group wins: given first group A and pair group P,
            // UserGroupId becomes P, and with Guid.Empty as the pair group it becomes A.
            UserGroupId = fourEyesPairGroupGuid != Guid.Empty ? fourEyesPairGroupGuid : firstUserGroupId;
        }

        public ISingleSiteClient CreateOperatorClientUserProfile()
        {
            // The profile built here is always marked as not LDAP and carries a null user name
            // when no credentials are set; the group id is wrapped in an ObjectId with
            // TypeCode.Null.
            userProfile = new OperatorClientUserProfile(Credentials?.UserName, ProfileId, new ObjectId(UserGroupId, ObjectRepository.Types.TypeCode.Null), false);
            return userProfile;
        }

        public AuthenticationResult LocalAuthenticationForNetworkServer()
        {
            // Returns before any broker call, leaving the group id and the profile as they were.
            if (Credentials == null || string.IsNullOrEmpty(Credentials.UserName))
            {
                return AuthenticationResult.MissingUserCredentials;
            }

            var broker = serverProxy.GetClient<IObjectBroker>();
            CoreDataUserGroup group1;
            CoreDataUserGroup group2;
            bool isLdapUser;
            // The check runs in clear mode, with an LDAP authenticator and a NullUserProfileCache
            // that both use the proxy's broker; the discarded outputs are not used here.
            var result = AuthenticationHelper.PerformAuthenticateWithCombinedCredentials(
                AuthenticationMode.Clear, Credentials, new UserAuthenticationLdap(broker), broker, new NullUserProfileCache(broker),
                out _, out group1, out isLdapUser, out _, out group2);
            // Only a success that also yields a first group changes state; any other result is
            // returned untouched, and the earlier group id and profile stay.
            if (result == AuthenticationResult.Succeeded && group1 != null)
            {
                SetGroupIds(group1.Id, group2?.Id ?? Guid.Empty);
                userProfile = new OperatorClientUserProfile(Credentials.UserName, ProfileId, new ObjectId(UserGroupId, ObjectRepository.Types.TypeCode.Null), isLdapUser);
            }

            return result;
        }
    }
}
