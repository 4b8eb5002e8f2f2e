using System;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Packages.SystemSettings;
using ObjectRepository.Packages.Trees;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.TypeSystem;

namespace Ixdalin.Tests.UserProfileCleanup
{
    /// <summary>
    /// Makes a configuration file through the repository's own code, with the packages and the file storage
    /// the cleanup tool opens it with: a user group root with two groups, one of them with a user; the second
    /// group and the user have a profile each; and three profiles nobody refers to, two of them of LDAP users.
    /// </summary>
    public static class ProfileFileMaker
    {
        public static void Make(string path)
        {
            TypeManager.RegisterPackage(typeof(CorePackage));
            TypeManager.RegisterPackage(typeof(SchedulePackage));
            TypeManager.RegisterPackage(typeof(UserManagementPackage));
            TypeManager.RegisterPackage(typeof(SystemSettingsPackage));
            TypeManager.RegisterPackage(typeof(TreePackage));

            using (var storage = new StorageManager(new FileStorage()))
            {
                storage.Open(path);
                using (var broker = new ObjectBroker(storage))
                {
                    broker.Transaction.Begin();
                    var root = new UserGroupRootDataObject { InternalName = "UserGroups" };
                    broker.Add(root);

                    var operators = new UserGroupDataObject { InternalName = "Operators" };
                    root.UserGroups.Add(operators);
                    var user = new UserDataObject { LoginName = "operator1", UserGroup = operators, UserProfile = new UserProfileDataObject() };
                    operators.Users.Add(user);
                    var guests = new UserGroupDataObject { InternalName = "Guests", UserProfile = new UserProfileDataObject() };
                    root.UserGroups.Add(guests);

                    broker.Add(new UserProfileDataObject());
                    foreach (var ldapUser in new[] { "ldapuser1", "ldapuser2" })
                        broker.Add(new UserProfileDataObject { ProfileKey = UserProfileDataObject.CreateProfileKeyFromLoginName(ldapUser), UserGroupId = guests.Id });
                    broker.Transaction.Persist();
                }
            }
        }
    }
}
