namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// Device type numbers of encoders (EncoderDeviceDataObject.DeviceType is an int).
    /// </summary>
    public static class EncoderDeviceTypeEnum
    {
        /// <summary>A generic encoder: the type a new EncoderDeviceDataObject has (0) until a scan tells the real one.</summary>
        public const int Generic = 0;
    }
}
