namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// A camera whose live stream can be shown over more than one streaming protocol.
    /// </summary>
    public interface ISwitchableStreamingProtocol
    {
        /// <summary>Gets or sets the protocol the displayed live stream uses.</summary>
        StreamingProtocol DisplayedStreamingProtocol { get; set; }
    }
}
