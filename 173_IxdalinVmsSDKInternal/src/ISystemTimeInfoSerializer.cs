namespace Ixdalin.Vms.SDK.Internal
{
    /// <summary>
    /// Used for deserializing a SystemTimeInfo objects
    /// </summary>
    internal interface ISystemTimeInfoSerializer
    {
        /// <summary>
        ///    Gets the serialized client time zone info.
        /// </summary>
        /// <value>
        ///    The serialized client time zone info.
        /// </value>
        string ClientTimeZoneInfo { get; }

        /// <summary>
        ///    Gets the serialized server time zone info.
        /// </summary>
        /// <value>
        ///    The serialized server time zone info.
        /// </value>
        string ServerTimeZoneInfo { get; }
    }
}
