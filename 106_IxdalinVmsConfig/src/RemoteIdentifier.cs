/*
 * Names a remote endpoint as a network address plus a port, where the port also marks the kind:
 * the NVR port for an NVR, the central server port for the central server.
 */
using Ixdalin.Vms.Core;

namespace Ixdalin.Vms.Config
{
    internal class RemoteIdentifier
    {
        private readonly string networkAddress;
        private readonly int port;
        private const string nvrRemotedName = "NvrController.rem";
        /// <summary>
        /// The central server identifier carries this fixed text as its address instead of one
        /// given by a caller.
        /// </summary>
        private const string CentralServerAddress = "handledByServiceBouncer";

        public static RemoteIdentifier CreateNvrRemoteIdentifier(string networkAddress)
        {
            return new RemoteIdentifier(networkAddress, GartevoPorts.NvrPort);
        }

        public static RemoteIdentifier CreateCentralServerRemoteIdentifier()
        {
            return new RemoteIdentifier(CentralServerAddress, GartevoPorts.CentralServerPort);
        }

        /// <summary>
        /// Private, so instances come only from the two factory methods and the port is one of the
        /// two known ones.
        /// </summary>
        private RemoteIdentifier(string networkAddress, int port)
        {
            this.networkAddress = networkAddress;
            this.port = port;
        }

        /// <summary>
        /// Checks if this RemoteIdentifier points to an NVR.
        /// </summary>
        public bool IsNvrRemoteIdentifier()
        {
            if (this.port == GartevoPorts.NvrPort)
            {
                return true;
            }

            return false;
        }

        public bool IsCentralServerRemoteIdentifier()
        {
            if (this.port == GartevoPorts.CentralServerPort)
            {
                return true;
            }

            return false;
        }

        public string CalculateUri()
        {
            return "gtcp://" + this.networkAddress + ":" + this.port.ToString() + "/";
        }

        public string NetworkAddress
        {
            get
            {
                return this.networkAddress;
            }
        }

        public int Port
        {
            get
            {
                return this.port;
            }
        }

        public string NvrRemotedName 
        {
            get
            {
                return RemoteIdentifier.nvrRemotedName;
            }
        }
    }
}
