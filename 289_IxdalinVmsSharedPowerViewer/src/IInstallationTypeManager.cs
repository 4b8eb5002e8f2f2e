using ObjectRepository;

namespace Ixdalin.Vms.Shared.PowerViewer
{
    /// <summary>
    /// Turns a viewer-only (PowerViewer) installation into a standard one.
    /// </summary>
    public interface IInstallationTypeManager
    {
        /// <summary>
        /// Upgrades the current configuration. Returns <see langword="null" /> for a standard configuration, otherwise
        /// whether the configuration had uncommitted changes before the upgrade.
        /// </summary>
        bool? UpgradePowerViewerConfigToStandardGartevoConfig();

        /// <summary>
        /// Upgrades the configuration held by <paramref name="broker"/>.
        /// </summary>
        void UpgradePowerViewerConfigToStandardGartevoConfig(IObjectBroker broker);
    }
}
