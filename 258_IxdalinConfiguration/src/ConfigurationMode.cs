namespace Ixdalin.Configuration
{
    /// <summary>
    /// Holds how this process reaches the configuration: directly from a local database file
    /// (<see cref="Local"/>, <see cref="LocalDatabase"/>) or through the server at <see cref="RemoteIp"/>.
    /// Nothing is set until one of the Set...Connection methods is called.
    /// </summary>
    public static class ConfigurationMode
    {
        private static volatile bool local;
        private static volatile string localDatabase;
        private static volatile string remoteIp;

        /// <summary>
        /// True while the configuration is worked on locally, without a central server.
        /// </summary>
        public static bool Local
        {
            get { return local; }
            set { local = value; }
        }

        /// <summary>
        /// Path of the local database file; null until <see cref="SetFileConnection"/> is called.
        /// </summary>
        public static string LocalDatabase
        {
            get { return localDatabase; }
        }

        /// <summary>
        /// Address (IP or DNS name) of the server; null until <see cref="SetIpConnection"/> is called.
        /// </summary>
        public static string RemoteIp
        {
            get { return remoteIp; }
        }

        /// <summary>
        /// Works on the given database file directly: sets <see cref="LocalDatabase"/> and switches to local mode.
        /// </summary>
        public static void SetFileConnection(string databaseFile)
        {
            localDatabase = databaseFile;
            local = true;
        }

        /// <summary>
        /// Connects through the server at the given address: sets <see cref="RemoteIp"/> and leaves local mode.
        /// </summary>
        public static void SetIpConnection(string ipAddress)
        {
            remoteIp = ipAddress;
            local = false;
        }
    }
}
