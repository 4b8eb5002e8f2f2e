namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Encoder type.
    /// </summary>
    public interface IEncoderType
    {
        /// <summary>
        /// Gets the display name of the encoder type.
        /// </summary>
        string DisplayName { get; }
    }
}
