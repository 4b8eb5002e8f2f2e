namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Names the authentication service and its clients share: the prefixes of WCF session ids
    /// (the two prefixes do not start alike, so a session id matches at most one of them), and
    /// the process names and global event prefixes through which a local client of a viewer
    /// installation proves that it runs on the server's machine.
    /// </summary>
    public static class UserAuthenticationConstants
    {
        public const string WcfSessionStringPrefix = "WCF:";

        public const string DaWcfSessionStringPrefix = "DAWCF:";

        public const string PvcOperatorClientProcessName = "OperatorClient";

        public const string PvcConfigClientProcessName = "ConfigClient";

        /// <summary>
        /// Followed by the process id of the operator client.
        /// </summary>
        public const string PvcOperatorClientGlobalEventPrefix = @"Global\PvcOperatorClientLogin_";

        /// <summary>
        /// Followed by the process id of the config client.
        /// </summary>
        public const string PvcConfigClientGlobalEventPrefix = @"Global\PvcConfigClientLogin_";
    }
}
