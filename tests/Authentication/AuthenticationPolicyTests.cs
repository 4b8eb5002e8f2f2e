/*
 * Runs a local user's log-on through AuthenticationHelper.PerformAuthenticate against a fresh
 * file-backed object repository and checks how the group's security settings and the user's stored
 * profile decide the result. The constructor opens the storage, adds the user anna, begins a
 * transaction and builds the profile cache over the broker. Each test edits the settings or anna's
 * profile directly, then logs on and compares the AuthenticationResult.
 */
using System;
using System.IO;
using System.Linq;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Core.UserAuthenticationCommon;
using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using Xunit;

namespace Ixdalin.Tests.Authentication
{
    /// <summary>
    /// The checks 151 makes of a local user's log-on, over the user-profile cache P1 wires (NullUserProfileCache):
    /// lockout after too many wrong passwords, the maximum password age, a pending password change, a disabled account.
    /// </summary>
    public class AuthenticationPolicyTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own repository file;
        /// "N" formats the GUID as 32 hex digits without hyphens.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "auth151_" + Guid.NewGuid().ToString("N") + ".gartevo");
        private readonly StorageManager storage = new StorageManager(new FileStorage());
        private readonly ObjectBroker broker;
        private readonly UserDataObject anna;
        private readonly NullUserProfileCache cache;

        public AuthenticationPolicyTests()
        {
            storage.Open(file);
            broker = new ObjectBroker(storage);
            anna = UserMaker.AddAnna(broker);
            broker.Transaction.Begin();
            cache = new NullUserProfileCache(broker);
        }

        public void Dispose()
        {
            // The broker is released before the storage, the reverse of their creation, and only
            // then is the file deleted.
            broker.Dispose();
            storage.Dispose();
            File.Delete(file);
        }

        /// <summary>
        /// The settings belong to anna's user group and are reached by casting that group to
        /// UserGroupBaseDataObject.
        /// </summary>
        private SecuritySettingsDataObject Settings => ((UserGroupBaseDataObject)anna.UserGroup).SecuritySettings;

        /// <summary>
        /// Logs anna on with the given password and keeps only the result; the five out values are
        /// discarded.
        /// </summary>
        private AuthenticationResult LogOn(string password) =>
            AuthenticationHelper.PerformAuthenticate(AuthenticationMode.AsAnyGroup, new PasswordUserCredentials("anna", password), null, false, null, broker, cache,
                out _, out _, out _, out _, out _);

        [Fact]
        public void TheWrongPasswordThatReachesTheLockoutThresholdLocksTheAccount()
        {
            Settings.AccountLockoutThresholdEnabled = true;
            Settings.AccountLockoutThreshold = 3;
            // The counter is set on the profile by hand, because the last test shows that failed
            // log-ons leave the count at zero.
            anna.UserProfile.WrongPasswordCounter = 1;
            // A count of 1 plus this failure makes 2, which is still below the threshold of 3.
            Assert.Equal(AuthenticationResult.WrongPassword, LogOn("Wrong-1"));

            anna.UserProfile.WrongPasswordCounter = 2;
            // A count of 2 plus this failure makes 3, which reaches the threshold and locks the
            // account.
            Assert.Equal(AuthenticationResult.AccountLockout, LogOn("Wrong-1"));
            // The right password still succeeds afterwards in this setup.
            Assert.Equal(AuthenticationResult.Success, LogOn(UserMaker.Password));
        }

        [Fact]
        public void APasswordOlderThanTheMaximumAgeHasExpiredAndAPendingChangeComesFirst()
        {
            Settings.MaximumPasswordAgeCheckEnabled = true;
            Settings.MaximumPasswordAgeInDays = 30;
            // A password 29 days old is within the 30-day maximum.
            anna.UserProfile.DateTimeUtcOfLastPasswordChange = DateTime.UtcNow.AddDays(-29);
            Assert.Equal(AuthenticationResult.Success, LogOn(UserMaker.Password));

            // At 31 days the age exceeds 30, so even the right password gives PasswordExpired.
            anna.UserProfile.DateTimeUtcOfLastPasswordChange = DateTime.UtcNow.AddDays(-31);
            Assert.Equal(AuthenticationResult.PasswordExpired, LogOn(UserMaker.Password));
            // A wrong password is still reported as wrong, so the password is checked before its
            // age.
            Assert.Equal(AuthenticationResult.WrongPassword, LogOn("Wrong-1"));

            anna.UserProfile.UserMustChangePasswordAtNextLogon = true;
            // The must-change flag wins over the expired age, which is still 31 days here.
            Assert.Equal(AuthenticationResult.UserMustChangePassword, LogOn(UserMaker.Password));
        }

        [Fact]
        public void TheCacheReadsTheStoredProfileAndKeepsNoWrongPasswordCount()
        {
            IUserProfileCacheEntry entry = cache.GetUserProfile(anna.UserProfile.Id);
            // The cache entry carries the stored MD5 hash; ToArray turns it into an array so it
            // can be compared with the profile's.
            Assert.Equal(anna.UserProfile.MD5Hash, entry.PasswordMD5.ToArray());
            Assert.True(entry.AccountEnabled);
            // An unknown profile id gives null.
            Assert.Null(cache.GetUserProfile(Guid.NewGuid()));

            Settings.AccountLockoutThresholdEnabled = true;
            Settings.AccountLockoutThreshold = 2;
            // Three failures go past a threshold of 2, yet each one stays WrongPassword and never
            // becomes AccountLockout.
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(AuthenticationResult.WrongPassword, LogOn("Wrong-1"));
            }
            Assert.Equal(0, cache.GetUserProfile(anna.UserProfile.Id).WrongPasswordCounter);

            // A disabled account is reported even when the password is right.
            anna.UserProfile.ResetAccountEnabledState(false);
            Assert.Equal(AuthenticationResult.AccountDisabled, LogOn(UserMaker.Password));
        }
    }
}
