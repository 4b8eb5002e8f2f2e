namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Default values depending on the streaming protocol.
    /// </summary>
    public static class StreamingProtocolDefaults
    {
        /// <summary>
        /// Gets the default multicast setting for the given streaming protocol.
        /// </summary>
        /// <param name="streamingProtocol">The streaming protocol.</param>
        /// <returns>True if multicast is the default for the protocol, otherwise false.</returns>
        public static bool GetMulticastDefaultForProtocol(StreamingProtocol streamingProtocol)
        {
            // Only Udp defaults to multicast; every other protocol, including NotSpecified,
            // returns false.
            return streamingProtocol == StreamingProtocol.Udp;
        }
    }
}
