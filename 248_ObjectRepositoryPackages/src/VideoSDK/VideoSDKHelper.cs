namespace ObjectRepository.Packages.VideoSDK
{
    /// <summary>
    /// What the repository knows about the device types of the video SDK.
    /// </summary>
    internal static class VideoSDKHelper
    {
        /// <summary>
        /// Seconds an operator keeps the control of a dome after the last command.
        /// </summary>
        public const int DefaultLeaseTimeSeconds = 30;

        /// <summary>
        /// The dome lease time of a device type: none for a device of no known type ("dteUnknown" or none).
        /// </summary>
        public static int GetLeaseTimeSeconds(string vsdkDeviceTypeName)
        {
            if (string.IsNullOrEmpty(vsdkDeviceTypeName) || vsdkDeviceTypeName == "dteUnknown")
            {
                return 0;
            }
            return DefaultLeaseTimeSeconds;
        }
    }
}
