namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// The fixed ports of the system. Clients reach other hosts through addresses they read from
    /// their settings (RemoteHostUri); these ports are the ones the servers listen on.
    /// </summary>
    public static class GartevoPorts
    {
        /// <summary>
        /// The central server's Genuine Channels (gtcp://) remoting port.
        /// </summary>
        public const int CentralServerPort = 14002;

        /// <summary>
        /// The remoting (gtcp://) port of a recorder (NVR).
        /// </summary>
        public const int NvrPort = 14001;

        /// <summary>
        /// The central server's plain .NET Remoting (tcp://) port.
        /// </summary>
        public const int PureRemotingCentralServerPort = 14003;
    }
}
