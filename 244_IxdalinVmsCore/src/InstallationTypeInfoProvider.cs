using System;
using log4net;
using Microsoft.Win32;

namespace Ixdalin.Vms.Core
{
    public interface IInstallationTypeInfoProvider
    {
        /// <summary>
        /// True if the installation is a viewer-only (GARTEVO Viewer) one.
        /// </summary>
        bool IsInstallationTypePowerViewer();
    }

    /// <summary>
    /// Reads the installation type that setup writes into the product's registry key. A missing key
    /// or value means a standard installation.
    /// </summary>
    public class RegistryBasedInstallationTypeInfoProvider : IInstallationTypeInfoProvider
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(RegistryBasedInstallationTypeInfoProvider));

        private const string GartevoRegistryKey = @"Software\Ixdalin Sicherheitssysteme GmbH\Ixdalin Video Management System";
        private const string InstallationTypeValueName = "InstallationType";
        private const string PowerViewerInstallationType = "PowerViewer";

        public bool IsInstallationTypePowerViewer()
        {
            try
            {
                using (var registryKey = Registry.LocalMachine.OpenSubKey(GartevoRegistryKey))
                {
                    return registryKey != null &&
                        string.Equals(Convert.ToString(registryKey.GetValue(InstallationTypeValueName)), PowerViewerInstallationType, StringComparison.OrdinalIgnoreCase);
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorFormat("Exception while reading the installation type from the registry: {0}", ex);
                return false;
            }
        }

        /// <summary>
        /// Logs the installation type next to the configuration type, so a mismatch shows in the log.
        /// </summary>
        public static void LogInstallationAndConfigurationType(bool isPowerViewerConfiguration)
        {
            bool isPowerViewerInstallation = new RegistryBasedInstallationTypeInfoProvider().IsInstallationTypePowerViewer();
            Logger.InfoFormat("Installation type: {0}, configuration type: {1}",
                isPowerViewerInstallation ? "GARTEVO Viewer" : "GARTEVO",
                isPowerViewerConfiguration ? "GARTEVO Viewer" : "GARTEVO");
        }
    }
}
