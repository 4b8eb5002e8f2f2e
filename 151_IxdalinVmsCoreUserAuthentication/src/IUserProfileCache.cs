using System;

namespace Ixdalin.Vms.Core.UserAuthenticationCommon
{
    /// <summary>
    /// The user profiles (password hash, lockout counter, account state) that authentication reads and updates.
    /// The Try methods return false when the change could not be made.
    /// </summary>
    public interface IUserProfileCache
    {
        event EventHandler<UserAccountDeactivatedEventArgs> UserAccountDeactivated;

        IUserProfileCacheEntry GetUserProfile(Guid userProfileId);

        bool TrySetWrongPasswordCounter(IUserProfileCacheEntry userProfileCacheEntry, short count);

        bool TryDeactivateUser(IUserProfileCacheEntry userProfileCacheEntry);

        bool TryChangePassword(IUserProfileCacheEntry userProfileCacheEntry, string newPassword);
    }
}
