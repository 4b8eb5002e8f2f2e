/*
 * Switches a configuration held in an object broker from viewer-only installation mode to standard
 * mode. It clears the IsPowerViewerInstallationMode flag on the first system-settings object and
 * removes every operating VRM object. Both public overloads do this through the shared
 * DeleteAllVrms helper. The parameterless overload works on the broker given to the constructor
 * and reports the transaction's earlier dirty state. The other overload takes a broker argument
 * and checks the flag itself.
 */
using System.Linq;
using Ixdalin.Infrastructure.ArgumentGuard;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.Nvr;
using ObjectRepository.Packages.SystemSettings;
// ReSharper disable InconsistentNaming
#pragma warning disable S1104 // Fields should not have public accessibility
#pragma warning disable SA1401 // Fields should be private
#pragma warning disable SA1201 // Elements should appear in the correct order
#pragma warning disable SA1307 // Accessible fields should begin with upper-case letter
#pragma warning disable SA1504 // All accessors should be single-line or multi-line

namespace Ixdalin.Vms.Shared.PowerViewer.Impl
{
    public class InstallationTypeManager : IInstallationTypeManager
    {
        #region Public Methods And Operators (IInstallationTypeManager)

        /// <summary>
        /// Upgrade a GARTEVO Viewer installation to standard software by setting its property IsPowerViewerInstallationMode
        /// to false and deleting all VRMs from the configuration.
        /// </summary>
        /// <returns>
        /// Does the current configuration contain changes not yet committed? <see langword="null" /> if the
        /// configuration is a standard GARTEVO configuration and <see langword="true" /> or <see langword="false" />
        /// otherwise.
        /// </returns>
        public bool? UpgradePowerViewerConfigToStandardGartevoConfig()
        {
            // Stays null when the configuration is not a viewer configuration, so callers can tell
            // that no conversion was attempted.
            bool? result = null;

            if (PowerViewerInformationProvider.IsPowerViewerConfiguration(this.objectBroker))
            {
                // IsDirty is read before the flag change and the deletions, so the result tells
                // whether uncommitted changes existed beforehand, not whether this method made
                // any.
                result = this.objectBroker.Transaction.IsDirty;
                this.objectBroker[typeof(SystemSettingsDataObject)].GetFirst<SystemSettingsDataObject>().IsPowerViewerInstallationMode = false;
                DeleteAllVrms(this.objectBroker);
            }

            return result;
        }

        /// <inheritdoc />
        public void UpgradePowerViewerConfigToStandardGartevoConfig(IObjectBroker broker)
        {
            ArgumentGuard.VerifyNullObject(broker, nameof(broker));

            var systemSettings = broker[typeof(SystemSettingsDataObject)].GetFirst<SystemSettingsDataObject>();
            // When the flag is already false nothing is changed, so a second call has no effect.
            if (systemSettings.IsPowerViewerInstallationMode)
            {
                systemSettings.IsPowerViewerInstallationMode = false;
                DeleteAllVrms(broker);
            }
        }

        private static void DeleteAllVrms(IObjectBroker broker)
        {
            // ToList takes a snapshot of the VRMs, so the loop iterates that list while Remove is
            // called on each item.
            foreach (var vrm in broker[typeof(OperatingVrmDataObject)].Cast<OperatingVrmDataObject>().ToList())
            {
                Logger.InfoFormat("Deleting Vrm: '{0}' due to upgrade GARTEVO Viewer Config to standard Gartevo Config.", vrm.DisplayName);
                vrm.Remove();
            }
        }

        public InstallationTypeManager(IObjectBroker objectBroker)
        {
            this.objectBroker = objectBroker;
        }

        /// <summary>
        /// Used only by the parameterless overload.
        /// </summary>
        private readonly IObjectBroker objectBroker;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(InstallationTypeManager));
        #endregion
    }
}
