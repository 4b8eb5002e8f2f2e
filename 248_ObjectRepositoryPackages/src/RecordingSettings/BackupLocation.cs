namespace ObjectRepository.Packages.RecordingSettings {
    using ObjectRepository.Types;
    using ObjectRepository.Details.Serializing;

    /// <summary>
    /// Backup location enumeration
    /// </summary>
    [StaticEnum(Keys = new int[] { (int)BackupLocation.NVR, (int)BackupLocation.CentralServer })]
    [EnumFormats(FormatWithPrefix = new string[] { "NVR", "Central Server" }, FormatWithoutPrefix = new string[] { "NVR", "Central Server" })]
    public enum BackupLocation : int
    {
        /// <summary>
        /// Backup location NVR
        /// </summary>
        NVR = 0,
        /// <summary>
        /// Backup location Central Server
        /// </summary>
        CentralServer = 1
    }
}
