namespace Ixdalin.Vms.Shared.UserService
{
    /// <summary>
    /// Reads and writes the stored preferences file of a user (the raw file content).
    /// </summary>
    public interface IUserPreferenceAccessor
    {
        byte[] GetFile(string userId);

        void SetFile(string userId, byte[] userPreferenceData);
    }
}
