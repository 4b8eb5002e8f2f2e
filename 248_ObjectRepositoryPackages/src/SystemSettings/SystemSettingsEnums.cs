namespace ObjectRepository.Packages.SystemSettings
{
    /// <summary>
    /// How the network scan looks for devices.
    /// </summary>
    public enum ScanMode
    {
        Broadcast = 0,
        Multicast = 1,
    }

    /// <summary>
    /// How the operator client shows device states beyond the plain state icons.
    /// </summary>
    public enum AdvancedStateDisplayMode
    {
        Off = 0,
        On = 1,
        OnWithAlarm = 2,
        EventBasedDisplay = 3,
        BlinkingHierarchically = 4,
    }
}
