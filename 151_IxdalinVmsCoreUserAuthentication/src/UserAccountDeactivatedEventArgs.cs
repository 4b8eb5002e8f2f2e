using System;
using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Core.UserAuthenticationCommon
{
    /// <summary>
    /// Raised when a user profile's account has been deactivated (e.g. too many wrong passwords).
    /// </summary>
    public class UserAccountDeactivatedEventArgs : EventArgs
    {
        public UserAccountDeactivatedEventArgs(UserProfileDataObject userProfile)
        {
            UserProfile = userProfile;
        }

        public UserProfileDataObject UserProfile { get; }
    }
}
