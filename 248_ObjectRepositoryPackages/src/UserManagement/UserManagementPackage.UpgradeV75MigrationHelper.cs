using Ixdalin.Vms.Shared.Cryptography;

namespace ObjectRepository.Packages.UserManagement
{
    public partial class UserManagementPackage
    {
        internal static partial class UpgradeV75MigrationHelper
        {
            /// <summary>
            /// Hash engine used by the V75 migration. Besides the plain password hashing of
            /// <see cref="IHashEngine"/>, it hashes a stored MD5 digest of a password, because the
            /// plain password is no longer known during migration.
            /// </summary>
            internal interface IHashEngineForMigration : IHashEngine
            {
                /// <summary>
                /// Hashes the MD5 digest of a password and returns the hash string to store.
                /// </summary>
                string Hash(byte[] md5HashOfPassword);
            }
        }
    }
}
