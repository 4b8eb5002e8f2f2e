namespace ObjectRepository.Packages.OtherDevices.UnmonitoredSites
{
    using ObjectRepository.Types;
    using ObjectRepository.Details.Serializing;

#pragma warning disable 1591
    
    /// <summary>
    /// Unmonitored network device types
    /// </summary>
    [StaticEnum(Keys = new int[] { (int)UnmonitoredNetworkDeviceTypeEnum.Dvr, (int)UnmonitoredNetworkDeviceTypeEnum.Gartevo, (int)UnmonitoredNetworkDeviceTypeEnum.IxdalinEncoder })]
    [EnumFormats(FormatWithPrefix = new string[] { "MultiplexingDVR", "System Manager", "Ixdalin Encoder" }, FormatWithoutPrefix = new string[] { "Multiplexing DVR", "System Manager", "Ixdalin Encoder" })]
    public enum UnmonitoredNetworkDeviceTypeEnum
    {   
        /// <summary>
        /// Multiplexing DigitalVideoRecorder (DVR)
        /// </summary>
        Dvr = 0,
        /// <summary>
        /// GARTEVO system.
        /// </summary>
        Gartevo = 1,
        /// <summary>
        /// Ixdalin encoder.
        /// </summary>
        IxdalinEncoder = 2,
        // The names the unmonitored sites extension (110) uses: the encoder as it names it, and the
        // connection kinds its network device editor tells apart.
        IxdalinEncoderDecoder = IxdalinEncoder,
        VideoJetConnect = 3,
        Custom = 4,
        Ssh = 5
    }
}
