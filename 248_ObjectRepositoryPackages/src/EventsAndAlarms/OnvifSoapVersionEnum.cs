namespace ObjectRepository.Packages.EventsAndAlarms {
    using ObjectRepository.Types;
    using ObjectRepository.Details.Serializing;

    /// <summary>
    /// The ONVIF Soap version enumeration
    /// </summary>
    [StaticEnum(Keys = new int[] { (int)OnvifSoapVersionEnum.Default, (int)OnvifSoapVersionEnum.SoapVersion11, (int)OnvifSoapVersionEnum.SoapVersion12 })]
    [EnumFormats(FormatWithPrefix = new string[] { "Default", "1.1", "1.2" }, FormatWithoutPrefix = new string[] { "Default", "1.1", "1.2" })]
    public enum OnvifSoapVersionEnum : int {
        /// <summary>
        /// Default ONVIF Soap version 1.2
        /// </summary>
        Default = 0,
        /// <summary>
        /// ONVIF Soap version 1.1
        /// </summary>
        SoapVersion11 = 1,
        /// <summary>
        /// ONVIF Soap version 1.2
        /// </summary>
        SoapVersion12 = 2
    }
}
