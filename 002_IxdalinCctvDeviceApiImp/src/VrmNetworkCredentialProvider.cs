using System;
using System.Net;
using ObjectRepository;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Cctv.DeviceApi.Imp
{
    /// <summary>
    /// Gives a user group the VRM account its directives call for (wired as "VrmNetworkCredentialProvider"): a group
    /// that may restrict or unrestrict video gets the VRM's unrestricted account, any other group (or an unknown one)
    /// the restricted one. A VRM that needs a log-on with its standard credentials is reached with its own.
    /// </summary>
    public class VrmNetworkCredentialProvider : IVrmNetworkCredentialProvider
    {
        private readonly IObjectBroker broker;

        public VrmNetworkCredentialProvider(IObjectBroker broker)
        {
            this.broker = broker;
        }

        public NetworkCredential GetVrmNetworkCredentialForUserGroup(IRecorder recorder, Guid userGroupId)
        {
            var vrm = (OperatingVrmDataObject)recorder;
            if (vrm.NeedsLogonWithStandardCredentials)
            {
                return vrm.Credentials;
            }
            UserGroupDirectiveObject directives = Helper.GetUserGroupDirectives(broker, broker.GetObjectById(userGroupId) as UserGroupBaseDataObject);
            return directives != null && (directives.RestrictVideo || directives.UnrestrictVideo) ? vrm.UnrestrictedUserCredentials : vrm.RestrictedUserCredentials;
        }
    }
}
