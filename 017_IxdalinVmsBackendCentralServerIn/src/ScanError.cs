namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanel.Scan
{
    /// <summary>
    /// Kinds carried by ScanException and ScanErrorInfo. ConnectionError is zero, so an unset field
    /// reads as a connection failure; new members belong at the end so stored values stay valid.
    /// </summary>
    public enum ScanError
    {
        /// <summary>
        /// Possibly one or more of the following:
        /// <list type="bullet">
        /// <item><description>TCP connection to the host failed.</description></item>
        /// <item><description>The specified port is incorrect.</description></item>
        /// <item><description>DNA Fusion Communication TCP is disabled on the host.</description></item>
        /// <item><description>The license is exceeded.</description></item>
        /// </list>
        /// </summary>
        ConnectionError,

        /// <summary>
        /// Error while decoding a response.
        /// </summary>
        ResponseError,

        /// <summary>
        /// The password for logging is incorrect.
        /// </summary>
        AuthenticationError,

        /// <summary>
        /// Other error.
        /// </summary>
        OtherError
    }
}
