/*
 * Reads and writes one user's preference data as a whole file named after the user's id, creating
 * the folder on the first write.
 */
using System;
using System.IO;
using Ixdalin.Vms.Shared.UserService;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.UserPreferenceService
{
    /// <summary>
    /// The server's store of user preference files: "&lt;userId&gt;.dat" in the server's user data folder
    /// (CommonApplicationData\Ixdalin\Vms\UserData, where the repository's user management writes them).
    /// </summary>
    public class UserPreferenceFileAccessor : IUserPreferenceAccessor
    {
        private const string UserDataFolder = "Ixdalin\\Vms\\UserData";

        private readonly string directory;

        /// <summary>
        /// The default store lives under the machine-wide CommonApplicationData folder; the other
        /// constructor takes any folder.
        /// </summary>
        public UserPreferenceFileAccessor()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), UserDataFolder))
        {
        }

        public UserPreferenceFileAccessor(string directory)
        {
            this.directory = directory;
        }

        public byte[] GetFile(string userId)
        {
            // Reads the whole file. A user who never saved gets the exception File.ReadAllBytes
            // throws for an absent file, not an empty array.
            return File.ReadAllBytes(GetFileName(userId));
        }

        public void SetFile(string userId, byte[] userPreferenceData)
        {
            // Does nothing when the folder already exists. Any existing file for the user is then
            // replaced in full.
            Directory.CreateDirectory(directory);
            File.WriteAllBytes(GetFileName(userId), userPreferenceData);
        }

        private string GetFileName(string userId)
        {
            // Parsing through Guid makes differently written forms of one id hit the same file:
            // braced or upper-case forms all become the lower-case hyphenated form plus ".dat". A
            // userId that is not a Guid throws before any file is touched.
            return Path.ChangeExtension(Path.Combine(directory, new Guid(userId).ToString()), ".dat");
        }
    }
}
