using System.Collections.Generic;

namespace Ixdalin.Vms.Frontend.OpClient.Communication
{
    /// <summary>
    ///     Provides methods for handling the exchange of local files used by the OperatorClient.
    /// </summary>
    public interface ILocalFileHelper
    {
        /// <summary>
        ///     Builds the full path for a specific persisted file, containing data for a specific uer.
        /// </summary>
        /// <param name="userId">The id of the user.</param>
        /// <param name="serverName">Name of the (central) server the instance applies to.</param>
        /// <returns>The full path for the persisted file.</returns>
        string BuildUserDataFileName(
            System.Guid userId,
            string serverName);

        /// <summary>
        ///     Builds the names for all files with user data, that exists for the user
        /// </summary>
        /// <returns>An enumeration of file names whereas each file contains user data for one a user</returns>
        IEnumerable<string> GetAllUserDataFileNames();

        /// <summary>
        /// Builds the full path of the file used for our key-value persisting cache.
        /// </summary>
        string BuildProxyCacheFileName();
    }
}
