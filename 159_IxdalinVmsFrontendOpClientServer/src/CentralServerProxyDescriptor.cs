/*
 * Holds one server's identity and file locations as read-only values: the constructor copies each
 * argument into a get-only property, and nothing is validated, derived or changed afterwards.
 */
namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    public class CentralServerProxyDescriptor
    {
        /// <summary>
        /// Stores the arguments exactly as given, with no null checks. The root, directory and
        /// config paths are independent, so the caller must keep them consistent with one another.
        /// </summary>
        public CentralServerProxyDescriptor(string serverName, string serverDisplayName, bool isMainServer, bool considerForcedOffline, int? serverNumber, string absoluteGartevoRootPath, string serverDirectoryName, string serverDirectoryPath, string configFileFullPath)
        {
            ServerName = serverName;
            ServerDisplayName = serverDisplayName;
            IsMainServer = isMainServer;
            ConsiderForcedOffline = considerForcedOffline;
            ServerNumber = serverNumber;
            AbsoluteGartevoRootPath = absoluteGartevoRootPath;
            ServerDirectoryName = serverDirectoryName;
            ServerDirectoryPath = serverDirectoryPath;
            ConfigFileFullPath = configFileFullPath;
        }

        public string AbsoluteGartevoRootPath { get; }

        public string ServerDirectoryName { get; }

        public string ServerDirectoryPath { get; }

        public string ConfigFileFullPath { get; }

        public string ServerName { get; }

        public string ServerDisplayName { get; }

        public bool IsMainServer { get; }

        public bool ConsiderForcedOffline { get; }

        /// <summary>
        /// Null when the caller supplies no number.
        /// </summary>
        public int? ServerNumber { get; }
    }
}
