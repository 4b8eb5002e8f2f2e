namespace ObjectRepository.Packages.Vcs
{
    /// <summary>
    /// Configuration of a VCS device
    /// </summary>
    public enum VcsDeviceConfigurationModeEnum
    {
        /// <summary> Normal configuration </summary>
        Normal,

        /// <summary> Generic configuration </summary>
        Generic,
    }
}
