/*
 * Implements IUserProfileCache without caching and without writing anything. Each GetUserProfile
 * call reads the UserProfileDataObject from the broker and copies its fields into a new private
 * entry. Every Try method returns false and changes nothing. UserAccountDeactivated is raised only
 * through FireUserAccountDeactivated.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Infrastructure.ArgumentGuard;
using ObjectRepository;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Core.UserAuthenticationCommon
{
    public class NullUserProfileCache : IUserProfileCache
    {
        /// <summary>
        /// A snapshot of one profile. Setting its properties does not change the stored
        /// UserProfileDataObject.
        /// </summary>
        private class UserProfileCacheEntry : IUserProfileCacheEntry
        {
            public Guid ProfileId { get; set; }
            public bool UserMustChangePasswordAtNextLogon { get; set; }
            public DateTime DateTimeUtcOfLastPasswordChange { get; set; }
            public IEnumerable<byte> PasswordMD5 { get; set; }
            public string PasswordHashString { get; set; }
            public short WrongPasswordCounter { get; set; }
            public bool AccountEnabled { get; set; }
        }
        private readonly IObjectBroker broker;

        public event EventHandler<UserAccountDeactivatedEventArgs> UserAccountDeactivated;

        public NullUserProfileCache(IObjectBroker broker)
        {
            ArgumentGuard.VerifyNullObject(broker, "broker");
            this.broker = broker;
        }

        /// <summary>
        /// Returns null for an unknown id. Every call queries the broker, and AccountEnabled is
        /// taken from IsAccountEnabledNow at the moment of the call.
        /// </summary>
        public IUserProfileCacheEntry GetUserProfile(Guid userProfileId)
        {
            UserProfileDataObject objectById = broker.GetObjectById<UserProfileDataObject>(userProfileId);
            if (objectById != null)
            {
                return new UserProfileCacheEntry
                {
                    ProfileId = objectById.Id,
                    AccountEnabled = objectById.IsAccountEnabledNow,
                    DateTimeUtcOfLastPasswordChange = objectById.DateTimeUtcOfLastPasswordChange,
                    PasswordMD5 = objectById.MD5Hash,
                    PasswordHashString = objectById.PasswordHashString,
                    UserMustChangePasswordAtNextLogon = objectById.UserMustChangePasswordAtNextLogon,
                    WrongPasswordCounter = objectById.WrongPasswordCounter
                };
            }
            return null;
        }

        /// <summary>
        /// Stores nothing, so the lockout bookkeeping in AuthenticationHelper leaves the stored
        /// WrongPasswordCounter unchanged when this cache is used.
        /// </summary>
        public bool TrySetWrongPasswordCounter(IUserProfileCacheEntry userProfileCacheEntry, short count)
        {
            return false;
        }

        public bool TryDeactivateUser(IUserProfileCacheEntry userProfileCacheEntry)
        {
            return false;
        }

        public bool TryChangePassword(IUserProfileCacheEntry userProfileCacheEntry, string newPassword)
        {
            return false;
        }

        private void FireUserAccountDeactivated(UserAccountDeactivatedEventArgs eventArgs)
        {
            // The null-conditional skips the call when there are no subscribers.
            this.UserAccountDeactivated?.Invoke(this, eventArgs);
        }
    }
}
