using System;

namespace Ixdalin.Vms.Config.MultisiteExtensions
{
    /// <summary>
    /// Defines checks for names given to VRM sites as well as for network adresses given for their SDK hosts.
    /// </summary>
    public interface IServerListValidator
    {
        /// <summary>
        /// Checks whether network adresses given for a VRM server listed in the local site do definitely work.
        /// </summary>
        /// <param name="serverName">Target VRM server name.</param>
        /// <param name="privateAddress">Target VRM's address that can be connected to from within the site.</param>
        /// <param name="publicAddress">Target VRM's address that can be used to connect to the site from the outside.</param>
        /// <param name="messageBox">Called for reporting possible problems.</param>
        /// <returns>Returns true if check is passed successfully.</returns>
        bool CheckNetworkAddress(string serverName, string privateAddress, string publicAddress, Action<string> messageBox);
        
        /// <summary>
        /// Checks whether SDK host addresses are possibly wrongly given for a VRM server listed in the local site.
        /// This check can be used to point out the possible wrong entry of logoff parameters.
        /// </summary>
        /// <param name="privateSdkHostAddress">Address of SDK host of the target VRM that can be connected to from within the site.</param>
        /// <param name="publicSdkHostAddress">Address of SDK host of the target VRM that can be used to connect to the site from the outside.</param>
        /// <param name="messageBox">Called to report possible problems caused by identified questionable logic of the given addresses.</param>
        /// <returns>Returns true if check is passed successfully.</returns>
        bool CheckSdkHostNetworkAddress(string privateSdkHostAddress, string publicSdkHostAddress, Action<string> messageBox);

        /// <summary>
        /// Checks whether the given VRM server name is suitable for listing in the local site.
        /// </summary>
        /// <param name="serverName">VRM server's name to be checked.</param>
        /// <param name="messageBox">Called in case of a name that is not suitable.</param>
        /// <returns>Returns true if check is passed successfully.</returns>
        bool CheckServerName(string serverName, Action<string> messageBox);
    }
}
