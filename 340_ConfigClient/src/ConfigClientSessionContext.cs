using System.Collections;
using Ixdalin.Vms.Core;
using ObjectRepository;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Client.ConfigClient.Application
{
    /// <summary>
    /// The session of the logged-on user as the configuration client knows it: like the server's session context
    /// (188), it names the user's group as the permission group, found in the logged-on configuration by the login
    /// name the client logged on with. The config permissions (038) read it.
    /// </summary>
    public class ConfigClientSessionContext : ISessionContextAccessor
    {
        private readonly ObjectBroker broker;

        public ConfigClientSessionContext(ObjectBroker broker)
        {
            this.broker = broker;
        }

        /// <summary>
        /// The login name of the logged-on user; set once the log-on succeeded.
        /// </summary>
        internal static string LoginName { get; set; }

        public Hashtable GetSessionContext()
        {
            var user = broker[typeof(UserDataObject)].Filter("LoginName", new object[] { LoginName }).GetFirst() as UserDataObject;
            return user?.UserGroup == null ? null : new Hashtable { { "PermissionGroupId", DataObject.GetObjectId(user.UserGroup) } };
        }
    }
}
