namespace Ixdalin.Cctv.DeviceApi
{
    /// <summary>
    /// Transport protocol used for streaming from a device.
    /// </summary>
    public enum StreamingProtocol
    {
        NotSpecified,
        None,
        Auto,
        Default,
        Tcp,
        TcpLowLatency,
        Udp,
        UdpMulticast,
        Rtsp,
        RtspUdp,
        HTTPS,
        RCP,
        PublicNetwork
    }
}
