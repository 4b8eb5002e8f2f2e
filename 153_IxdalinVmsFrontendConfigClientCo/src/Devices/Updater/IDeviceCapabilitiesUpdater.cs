using System.Threading.Tasks;
using JetBrains.Annotations;
using ObjectRepository;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Devices.Updater
{
    /// <summary>
    /// Provides method to check and update device capabilities.
    /// </summary>
    public interface IDeviceCapabilitiesUpdater
    {
        /// <summary>
        /// Check if was able to execute capabilities update on the given data object.
        /// </summary>
        /// <param name="dataObject">The device data object.</param>
        /// <returns>True if was able to check capabilities, otherwise false.</returns>
        bool WorksWith(DataObject dataObject);
        
        /// <summary>
        /// Execute capabilities check on the given device data object.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <returns>The capabilities check result task.</returns>
        Task<CapabilitiesCheckResult> CheckCapabilitiesAsync([NotNull] DataObject dataObject);

        /// <summary>
        /// Update the capabilities for the given device data object.
        /// </summary>
        /// <param name="dataObject">The device data object.</param>
        /// <param name="capabilities">The updated device capabilities.</param>
        void UpdateCapabilities(DataObject dataObject, object capabilities);
    }
}
