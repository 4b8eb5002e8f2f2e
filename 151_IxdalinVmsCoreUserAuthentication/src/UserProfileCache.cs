using System;
using ObjectRepository;
using ObjectRepository.Packages.UserManagement;
using Ixdalin.Vms.Shared.Cryptography;

namespace Ixdalin.Vms.Core.UserAuthenticationCommon
{
    /// <summary>
    /// The user profiles as <see cref="NullUserProfileCache"/> reads them from the configuration; a changed password is
    /// stored there, as the user management package stores passwords: a hash string of its hash engine, no MD5 hash.
    /// </summary>
    public class UserProfileCache : NullUserProfileCache, IUserProfileCache
    {
        private readonly IObjectBroker broker;

        public UserProfileCache(IObjectBroker broker)
            : base(broker)
        {
            this.broker = broker;
        }

        bool IUserProfileCache.TryChangePassword(IUserProfileCacheEntry userProfileCacheEntry, string newPassword)
        {
            lock (broker)
            {
                var userProfile = broker.GetObjectById<UserProfileDataObject>(userProfileCacheEntry.ProfileId);
                if (userProfile == null)
                {
                    return false;
                }

                userProfile.SetPasswordHashString(AuthenticationHelper.HashEngine.Hash(newPassword));
                userProfile.MD5Hash = null;
                userProfile.UserMustChangePasswordAtNextLogon = false;
                userProfile.DateTimeUtcOfLastPasswordChange = DateTime.UtcNow;
                broker.Transaction.Persist();
                broker.Transaction.Invalidate();
                return true;
            }
        }
    }
}
