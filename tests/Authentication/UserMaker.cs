using System;
using System.Linq;
using System.Security.Cryptography;
using Ixdalin.Vms.Shared.Cryptography;
using ObjectRepository;
using ObjectRepository.Packages.Allegiant;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.TypeSystem;

namespace Ixdalin.Tests.Authentication
{
    /// <summary>
    /// Makes the user-management part of a configuration through the packages' own code: the admin group with its
    /// default user, and a user "anna" (password "Secret-1") in it whose profile has the MD5 hash 151 checks
    /// (set through PasswordUtility) and no pending password change.
    /// </summary>
    public static class UserMaker
    {
        public const string Password = "Secret-1";

        public static UserDataObject AddAnna(ObjectBroker broker)
        {
            // The packages of the repository's package assemblies, as P1 loads them.
            foreach (var package in typeof(CorePackage).Assembly.GetTypes().Concat(typeof(AllegiantPackage).Assembly.GetTypes())
                         .Where(t => typeof(IDataPackage).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface))
            {
                TypeManager.RegisterPackage(package);
            }

            var hashEngine = HashEngineFactory.Create(new HashParametersInput(keyDerivationFunction: "PBKDF2", hashAlgorithmName: HashAlgorithmName.SHA256));

            broker.Transaction.Begin();
            var root = new UserGroupRootDataObject { InternalName = "UserGroups" };
            broker.Add(root);
            AdminGroupCreator.Create(broker, root, hashEngine);
            var group = broker[typeof(UserGroupAdminDataObject)].GetFirst<UserGroupAdminDataObject>();
            var user = Helper.CreateAndAddUser("anna", group, hashEngine, Password);
            user.UserProfile.ResetAccountEnabledState(true);
            user.UserProfile.UserMustChangePasswordAtNextLogon = false;
            user.UserProfile.MD5Hash = PasswordUtility.EncryptPasswordMd5(Password);
            broker.Transaction.Commit();
            return user;
        }
    }
}
