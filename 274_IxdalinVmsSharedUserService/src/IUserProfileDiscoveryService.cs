namespace Ixdalin.Vms.Shared.UserService
{
    /// <summary>
    /// Gives the profile of the user of the current session.
    /// </summary>
    public interface IUserProfileDiscoveryService
    {
        IUserProfile CurrentProfile { get; }
    }
}
