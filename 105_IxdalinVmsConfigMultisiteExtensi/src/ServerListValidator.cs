using System;
using Ixdalin.Vms.Config.MultisiteExtensions.Accessor;

namespace Ixdalin.Vms.Config.MultisiteExtensions
{
    ///<summary>
    /// Implements checks for the names given to VRM Sites as well as the network adresses given for the SDK hosts of the VRM sites.
    ///</summary>
    internal class ServerListValidator : IServerListValidator
    {        
        private readonly IServerListProvider serverProvider;

        ///<summary>
        /// Constructor.
        ///</summary>
        ///<param name="serverProvider">Will be accessed to obtain information about existing servers/network adresses.</param>
        public ServerListValidator(IServerListProvider serverProvider)
        {
            this.serverProvider = serverProvider;
        }

        #region IServerListValidator

        ///<summary>
        /// Checks whether network adresses given for a VRM server listed in the local site do definitely work.
        ///</summary>
        ///<param name="serverName">Target VRM server name.</param>
        ///<param name="privateAddressIn">Target VRM's address that can be connected to from within the site.</param>
        ///<param name="publicAddressIn">Target VRM's address that can be used to connect to the site from the outside.</param>
        ///<param name="messageBox">Called for reporting possible problems.</param>
        ///<returns>Returns true if check is passed successfully.</returns>
        public bool CheckNetworkAddress(string serverName, string privateAddressIn, string publicAddressIn, Action<string> messageBox)
        {
            if(messageBox == null) throw new ArgumentNullException("messageBox");

            // Null is treated as empty. After this, the private address is required and the public
            // address is optional.
            string privateAddress = privateAddressIn ?? string.Empty;
            string publicAddress = publicAddressIn ?? string.Empty;

            if (string.IsNullOrEmpty(privateAddress))
            {
                messageBox(Resource.NetworkAddressEmptyString);
                return false;
            }

            // Only the private address is rejected as loopback. The check trims and lowercases it
            // first, so " LocalHost " also fails.
            if (privateAddress.Trim().ToLower() == "localhost" || privateAddress.Trim().ToLower() == "127.0.0.1")
            {
                messageBox(String.Format(Resource.NetworkAddressLocalhost, privateAddress));
                return false;
            }

            // Both addresses pass the shape check before the duplicate scan, so the stored lists
            // are only compared against well-formed input.
            if (!IsNetworkAddressValid(privateAddress, messageBox))
            {
                return false;
            }

            if (!IsNetworkAddressValid(publicAddress, messageBox))
            {
                return false;
            }

            // Every server in the repository is compared, except one whose display name equals
            // serverName. This lets a server being edited keep its own addresses.
            foreach (var server in serverProvider.GetServers())
            {
                if (server.DisplayName != serverName)
                {
                    // Reports a duplicate only when both the private and public addresses match
                    // the same other server. The comparison is case-sensitive and uses the trimmed
                    // input.
                    if (server.NetworkAddress == privateAddress.Trim() && server.RemoteNetworkAddress == publicAddress.Trim())
                    {
                        messageBox(string.Format(Resource.NetworkAddressAlreadyExisting, privateAddress, publicAddress));
                        return false;
                    }
                }    
            }
            // A non-empty public address must also be unique on its own, compared
            // case-insensitively. An empty public address skips this check.
            if (!string.IsNullOrEmpty(publicAddress))
            {      
                foreach (var server in serverProvider.GetServers())
                {
                    if (server.DisplayName != serverName)
                    {
                        if (string.Equals(publicAddress.Trim(), server.RemoteNetworkAddress, StringComparison.OrdinalIgnoreCase))
                        {
                            messageBox(string.Format(Resource.NetworkAddressAlreadyExisting, privateAddress, publicAddress));
                            return false;
                        }
                    }                
                }
            }
            return true;            
        }

        ///<summary>
        /// Checks whether SDK host addresses are definitely wrongly given for a VRM server listed in the local site.
        /// This check can be used to point out the wrong entry of logoff parameters.
        ///</summary>
        ///<param name="privateSdkHostAddress">Address of SDK host of the target VRM that can be connected to from within the site.</param>
        ///<param name="publicSdkHostAddress">Address of SDK host of the target VRM that can be used to connect to the site from the outside.</param>
        ///<param name="messageBox">Called to report possible problems caused by identified logic errors of the given addresses.</param>
        ///<returns>Returns true if check is passed successfully.</returns>
        public bool CheckSdkHostNetworkAddress(string privateSdkHostAddress, string publicSdkHostAddress, Action<string> messageBox)
        {
            if(messageBox == null) throw new ArgumentNullException("messageBox");

            string privateAddress = privateSdkHostAddress ?? string.Empty;
            string publicAddress = publicSdkHostAddress ?? string.Empty;

            // Only the literal "localhost" is rejected here, not 127.0.0.1. Empty SDK host
            // addresses pass, because they count as valid below.
            if (privateAddress.Trim().ToLower() == "localhost" )
            {
                messageBox(string.Format(Resource.NetworkAddressLocalhost, privateAddress));
                return false;
            }

            return IsNetworkAddressValid(privateAddress, messageBox) && IsNetworkAddressValid(publicAddress, messageBox);
        }

        /// <summary>
        /// An empty or null address counts as valid, so callers must check for emptiness themselves
        /// when a value is required.
        /// </summary>
        internal static bool IsNetworkAddressValid(string address, Action<string> messageBox)
        {
            if (string.IsNullOrEmpty(address))
            {
                return true;
            }
            if (!Uri.TryCreate(string.Format("http://{0}:80/dummy", address), UriKind.RelativeOrAbsolute, out _))            
            {
                messageBox(String.Format(Resource.NetworkAddressInvalid, address));
                return false;
            }
            return true;
        }

        ///<summary>
        /// Checks whether the given VRM server name is suitable for listing in the local site.
        ///</summary>
        ///<param name="serverName">VRM server's name to be checked.</param>
        ///<param name="messageBox">Called in case of a name that is not suitable.</param>
        ///<returns>Returns true if check is passed successfully.</returns>
        public bool CheckServerName(string serverName, Action<string> messageBox)
        {
            if(messageBox == null) throw new ArgumentNullException("messageBox");

            // Null and empty are rejected, but whitespace-only names are not.
            if (String.IsNullOrEmpty(serverName))
            {
                messageBox(Resource.ServerNameEmptyString);
                return false;
            }
            // Unlike the address check, no server is skipped. A name equal to any existing display
            // name, including the one being edited, fails. The comparison is exact and
            // case-sensitive.
            foreach (var server in serverProvider.GetServers())
            {
                if (server.DisplayName == serverName)
                {
                    messageBox(String.Format(Resource.ServerNameAlreadyExtisting, serverName));
                    return false;
                }
            }
            return true;
        }

        #endregion

    }
}
