using ObjectRepository.Packages.UserManagement;

namespace Ixdalin.Vms.Shared.UserService
{
    /// <summary>
    /// Gives the profile data object of the logged-on user.
    /// </summary>
    public interface IUserProfileAccessor
    {
        UserProfileDataObject GetUserProfile();
    }
}
