/*
 * Ensures an operator user group exists under the user-group root and sets it up. The root is
 * either looked up through the broker or passed in by the caller. An existing operator group is
 * reused; otherwise a new one is added to the root. The group is then initialised with the
 * operator name, and its directives get DeleteVideo switched off.
 */
namespace ObjectRepository.Packages.UserManagement
{
    using ObjectRepository.Packages.Core;

    using log4net;

    internal class OperatorGroupCreator
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(OperatorGroupCreator));

        public OperatorGroupCreator()
        {
        }

        internal static void Create(ObjectBroker broker)
        {
            // The as cast yields null both when GetFirst returns null and when it returns another
            // type; either case only logs a warning.
            var rootUserGroup = broker[typeof(UserGroupRootDataObject)].GetFirst() as UserGroupRootDataObject;
            if (rootUserGroup != null)
            {
                Create(broker, rootUserGroup);
            }
            else
            {
                Logger.WarnFormat("Cannot create default Operator group. Reason: No UserGroupRootDataObject available.");
            }
        }
        
        internal static void Create(ObjectBroker broker, UserGroupRootDataObject rootUserGroup)
        {
            var group = GetOrCreateOperatorGroup(broker, rootUserGroup);
            Helper.InitUserGroup(broker, Res.UserGroupOperatorName, group);

            var userGroupDirectives = Helper.GetUserGroupDirectives(broker, group);
            // This runs on every call, so a reused group also has DeleteVideo forced back to
            // false.
            userGroupDirectives.DeleteVideo = false;
            Logger.InfoFormat("Successfully created {0}", group);
        }

        private static UserGroupOperatorDataObject GetOrCreateOperatorGroup(
            ObjectBroker broker,
            UserGroupRootDataObject rootUserGroup)
        {
            // A group found through the broker is returned as is, without being attached to
            // rootUserGroup; only a newly created group is added to its UserGroups.
            var group = broker[typeof(UserGroupOperatorDataObject)].GetFirst() as UserGroupOperatorDataObject;
            if (group == null)
            {
                group = new UserGroupOperatorDataObject();
                rootUserGroup.UserGroups.Add(group);
            }

            return group;
        }
    }
}
