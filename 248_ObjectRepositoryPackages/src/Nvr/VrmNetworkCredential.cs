using System.Net;

namespace ObjectRepository.Packages.Nvr
{
    /// <summary>
    /// Extends network credential to store user credential and passphrase simultaneously.
    /// </summary>
    public class VrmNetworkCredential : NetworkCredential
    {
        /// <summary>
        /// Creates a new instance of the <see cref="VrmNetworkCredential"/> type.
        /// </summary>
        public VrmNetworkCredential(string userName, string password, string groupName) : base(userName, password)
        {
            // Stored once at construction with no get-only setter; a null group name is kept as
            // given.
            this.GroupName = groupName;
        }

        /// <summary>
        /// Gets the group name.
        /// </summary>
        public string GroupName { get; }
    }
}
