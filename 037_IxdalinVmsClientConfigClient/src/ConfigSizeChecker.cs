namespace Ixdalin.Vms.Client.ConfigClient
{
    /// <summary>
    /// The configuration size check. No part holds the size limits of a configuration, so no warning applies: a
    /// device may always be added. EnableWarnings lets a suppressed warning show again.
    /// </summary>
    public class ConfigSizeChecker : IConfigSizeChecker
    {
        public bool WarningsEnabled { get; private set; } = true;

        public bool ShowWarningBeforeAddDevice()
        {
            return true;
        }

        /// <summary>The warning before adding the given number of devices (045's scan wizard): none applies.</summary>
        public bool GetWarningBeforeAddMessage(int numberOfDevices, out string message)
        {
            message = null;
            return false;
        }

        public void EnableWarnings()
        {
            WarningsEnabled = true;
        }
    }
}
