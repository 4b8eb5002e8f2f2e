namespace Ixdalin.Vms.Client.ConfigClient
{
    /// <summary>
    /// Warns the user before a device is added to a configuration that is already large.
    /// </summary>
    public interface IConfigSizeChecker
    {
        /// <summary>
        /// Shows the warning when it applies; false when the user chose not to add the device.
        /// </summary>
        bool ShowWarningBeforeAddDevice();

        /// <summary>
        /// Lets the warning show again (after the user had it suppressed), e.g. when the device tree page is entered.
        /// </summary>
        void EnableWarnings();
    }
}
