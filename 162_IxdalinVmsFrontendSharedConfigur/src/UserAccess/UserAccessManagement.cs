using System;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.Base;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.UserAccess;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Users;
using Ixdalin.Vms.Shared.Cryptography;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Frontend.Shared.ConfigurationApi.UserAccess
{
    /// <summary>
    /// The user group tree of the opened configuration (written from the Config Wizard's callers: its user accounts
    /// page 140 and its save task 134).
    /// </summary>
    internal class UserAccessManagement : BaseManagement, IUserAccessManagement
    {
        internal UserAccessManagement(Registry registry) : base(registry)
        {
        }

        public IUserGroupRoot UserGroupRoot =>
            ConfigurationApi.UserAccess.UserGroupRoot.Retriever.Retrieve(ManagementRegistry.Broker[typeof(UserGroupRootDataObject)].GetFirst<UserGroupRootDataObject>());
    }

    internal class UserGroupRoot : ConfigApiItem, IUserGroupRoot
    {
        private UserGroupRoot(UserGroupRootDataObject dataObject) : base(dataObject)
        {
        }

        public string DisplayName => DataObject<UserGroupRootDataObject>().DisplayName;

        /// <summary>
        /// Lazy: each group is wrapped and tested as the caller enumerates.
        /// </summary>
        public IEnumerable<IUserGroupBase> GetUserGroups(Func<IUserGroupBase, bool> predicate)
        {
            return DataObject<UserGroupRootDataObject>().UserGroups.Cast<UserGroupBaseDataObject>().Select(UserGroupBase.Retriever.Retrieve).Where(predicate);
        }

        internal static class Retriever
        {
            internal static BaseManagement.Registry Registry { get; set; }

            internal static IUserGroupRoot Retrieve(UserGroupRootDataObject dataObject)
            {
                return Registry.ContextRegistry.RegisterIfNotExistent(dataObject, _ => new UserGroupRoot(dataObject));
            }
        }
    }

    internal class UserGroupBase : ConfigApiItem, IUserGroupBase
    {
        protected UserGroupBase(UserGroupBaseDataObject dataObject) : base(dataObject)
        {
        }

        /// <summary>
        /// The groups the system makes itself (admin, operator, live, power) are None; the groups made in the
        /// configuration (and four-eyes groups) are Normal.
        /// </summary>
        public UserGroupType UserGroupType => DataObject<UserGroupBaseDataObject>() is UserGroupPredefinedDataObject ? UserGroupType.None : UserGroupType.Normal;

        internal static class Retriever
        {
            internal static BaseManagement.Registry Registry { get; set; }

            /// <summary>
            /// A group holding users is an <see cref="IUserGroup"/>.
            /// </summary>
            internal static IUserGroupBase Retrieve(UserGroupBaseDataObject dataObject)
            {
                var userGroup = dataObject as UserGroupDataObject;
                if (userGroup != null)
                {
                    return Registry.ContextRegistry.RegisterIfNotExistent(dataObject, _ => new UserGroup(userGroup));
                }

                return Registry.ContextRegistry.RegisterIfNotExistent(dataObject, _ => new UserGroupBase(dataObject));
            }
        }
    }

    internal class UserGroup : UserGroupBase, IUserGroup
    {
        internal UserGroup(UserGroupDataObject dataObject) : base(dataObject)
        {
        }

        public string DisplayName => DataObject<UserGroupDataObject>().DisplayName;

        public string Description
        {
            get { return DataObject<UserGroupDataObject>().Description; }
            set { DataObject<UserGroupDataObject>().Description = value; }
        }

        public IEnumerable<IUser> GetAllUser()
        {
            return DataObject<UserGroupDataObject>().Users.Cast<UserDataObject>().Select(User.Retriever.Retrieve);
        }

        /// <summary>
        /// Adds the user to this group as the user management package makes users: with the group's profile, an
        /// empty password (hashed as the package hashes it) to be changed at the first logon.
        /// </summary>
        public IUser CreateUser(string logonName, string fullName, string description)
        {
            IHashEngine hashEngine = HashEngineFactory.Create(new HashParametersInput(keyDerivationFunction: "PBKDF2", hashAlgorithmName: System.Security.Cryptography.HashAlgorithmName.SHA256));
            UserDataObject user = Helper.CreateAndAddUser(logonName, DataObject<UserGroupDataObject>(), hashEngine, string.Empty);
            user.FullName = fullName;
            user.Description = description;
            return User.Retriever.Retrieve(user);
        }
    }

    internal class User : ConfigApiItem, IUser
    {
        private User(UserDataObject dataObject) : base(dataObject)
        {
        }

        public string LogonName => DataObject<UserDataObject>().LoginName;

        /// <summary>
        /// The logon password given to this user in this configuration and not yet saved; null while none is given.
        /// </summary>
        public string NewLogonPassword { get; private set; }

        public bool HasNewLogonPassword => NewLogonPassword != null;

        internal static class Retriever
        {
            internal static BaseManagement.Registry Registry { get; set; }

            internal static IUser Retrieve(UserDataObject dataObject)
            {
                return Registry.ContextRegistry.RegisterIfNotExistent(dataObject, _ => new User(dataObject));
            }
        }
    }
}
