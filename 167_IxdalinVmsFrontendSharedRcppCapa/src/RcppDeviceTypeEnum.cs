namespace Ixdalin.Vms.Frontend.Shared.RcppCapabilities
{
    /// <summary>
    /// Enumerates the possible device types.
    /// </summary>
    public enum RcppDeviceTypeEnum : ushort
    {
        /// <summary>
        /// Device of unknown type.
        /// </summary>
        Other = 0,
        /// <summary>
        /// Encoder device.
        /// </summary>
        Encoder = 1,
        /// <summary>
        /// Camera device.
        /// </summary>
        Camera = 2,
        /// <summary>
        /// Transcoder device.
        /// </summary>
        Transcoder = 3,
        /// <summary>
        /// VRM device.
        /// </summary>
        Vrm = 4,
        /// <summary>
        /// Decoder device.
        /// </summary>
        Decoder = 5
    }
}
