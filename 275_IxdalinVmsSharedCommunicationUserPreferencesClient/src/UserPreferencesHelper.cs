using System.IO;
using System.Security.Cryptography;

namespace Ixdalin.Vms.Shared.Communication.UserPreferencesClient
{
    /// <summary>
    /// Names and writes the files that hold a user's preferences.
    /// </summary>
    public static class UserPreferencesHelper
    {
        /// <summary>
        /// The preferences file of a user in the given folder: "&lt;userId&gt;.dat", as the server
        /// names its stored preference files.
        /// </summary>
        public static string GetUserDataFileName(string directory, string userId)
        {
            return Path.ChangeExtension(Path.Combine(directory, userId), ".dat");
        }

        /// <summary>
        /// Writes preferences to a file on the client, encrypted for the current Windows user
        /// (DPAPI), replacing an existing file.
        /// </summary>
        public static void SavePreferencesToClientSideFile(string fileName, byte[] content)
        {
            byte[] encrypted = ProtectedData.Protect(content, null, DataProtectionScope.CurrentUser);
            File.WriteAllBytes(fileName, encrypted);
        }
    }
}
