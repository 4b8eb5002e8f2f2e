namespace Ixdalin.Vms.Client.ConfigClient.Scan
{
    /// <summary>
    /// Unknown is zero, so it is the default value of an unset field.
    /// </summary>
    public enum DeviceCategory
    {
        Unknown = 0,
        Vrm = 1,
        Vsg = 2,
        Dvr = 3,
        VidosNvr = 4,
        VrmPool = 5,
        Encoder = 6,
        OnvifEncoder = 7,
        Storage = 8,
        Decoder = 9,
        /// <summary>Encoders scanned for the live-only devices, as the live-only extension names them.</summary>
        AnyEncoder = Encoder,
        /// <summary>ONVIF encoders scanned for the live-only devices, as the live-only extension names them.</summary>
        AnyEncoderOnvif = OnvifEncoder,
        /// <summary>The scan wizard's (045) names: the recorder and gateway categories.</summary>
        StreamingGateway = Vsg,
        VidosNVR = VidosNvr,
        DVR = Dvr,
        /// <summary>The category of a scanned device's type (045): a VCS (BVIP) encoder or an ONVIF camera.</summary>
        Vcs = Encoder,
        Onvif = OnvifEncoder,
        Camera = OnvifEncoder,
        /// <summary>The scans the capabilities reader's scope is checked against (045).</summary>
        EncoderAndDecoder = 10,
        DomeCamera = 11,
        UnintendedDevice = 12
    }
}
