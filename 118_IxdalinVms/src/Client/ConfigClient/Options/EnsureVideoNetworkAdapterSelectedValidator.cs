/*
 * Checks, when ExecuteAsync runs, whether a video network adapter is recorded in the configuration
 * and still matches one of the adapters reported by the system settings service. If it does not
 * match, or none is recorded while several adapters exist, an informational message is shown. The
 * public constructor reads the first VideoNetworkDataObject from the object broker, shows dialogs
 * through the host's MessageBox and checks for power viewer mode. The internal constructor lets
 * each of these be replaced. Non-critical exceptions are shown as an error message instead of
 * propagating.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Config.Resources;
using Ixdalin.Vms.Config.ServiceClients;
using Ixdalin.Vms.Shared.WebServices.Contracts.SystemSettings;
using Ixdalin.Utilities;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.SystemSettings;
using MessageBox = Ixdalin.HostApplication.GuiHost.MessageBox;

namespace Ixdalin.Vms.Client.ConfigClient.Options
{
    /// <summary>
    /// When at least two network adapter are configured on a system the configuration of the NetworkDeviceIdentifier becomes mandatory.
    /// </summary>
    public class EnsureVideoNetworkAdapterSelectedValidator
    {
        /// <summary>
        /// Returns the recorded IPv4 address and adapter id; both are null when the broker holds no
        /// VideoNetworkDataObject.
        /// </summary>
        private readonly Func<(string localHostIPv4Address, string networkAdapterId)> videoNetworkDataConfigSelector;
        private readonly ISystemSettingsServiceClient systemSettingsServiceClient;
        private readonly IGuiMessageService uiMessageService;
        private readonly Func<bool> isInPowerViewerMode;

        /// <summary>
        /// The selector lambda queries the broker on every ExecuteAsync call, not once at
        /// construction.
        /// </summary>
        public EnsureVideoNetworkAdapterSelectedValidator(IObjectBroker objectBroker, ISystemSettingsServiceClient systemSettingsServiceClient)
            : this(() =>
                    {
                        VideoNetworkDataObject vnd = objectBroker.GetFirst<VideoNetworkDataObject>();
                        return (vnd?.LocalHostIPv4Address, vnd?.NetworkAdapterId);
                    }, systemSettingsServiceClient, new MessageBoxGuiMessageService(), () => PowerViewerInformationProvider.IsPowerViewerConfiguration(objectBroker))
        {
            // The lambdas only capture objectBroker, so without this check a null broker would go
            // unnoticed until ExecuteAsync; it runs after the chained constructor.
            ArgumentGuard.VerifyNullObject(objectBroker, nameof(objectBroker));
        }

        /// <summary>
        /// Each argument is required; a null one fails here rather than during ExecuteAsync.
        /// </summary>
        internal EnsureVideoNetworkAdapterSelectedValidator(Func<(string, string)> videoNetworkDataConfigSelector,
            ISystemSettingsServiceClient systemSettingsServiceClient, IGuiMessageService uiMessageService, Func<bool> isInPowerViewerMode)
        {
            ArgumentGuard.VerifyNullObject(videoNetworkDataConfigSelector, nameof(videoNetworkDataConfigSelector));
            ArgumentGuard.VerifyNullObject(systemSettingsServiceClient, nameof(systemSettingsServiceClient));
            ArgumentGuard.VerifyNullObject(uiMessageService, nameof(uiMessageService));
            ArgumentGuard.VerifyNullObject(isInPowerViewerMode, nameof(isInPowerViewerMode));

            this.videoNetworkDataConfigSelector = videoNetworkDataConfigSelector;
            this.systemSettingsServiceClient = systemSettingsServiceClient;
            this.uiMessageService = uiMessageService;
            this.isInPowerViewerMode = isInPowerViewerMode;
        }

        /// <summary>
        /// Execution is async because it calls async service client methods.
        /// </summary>
        public async Task ExecuteAsync()
        {
            try
            {
                // In power viewer mode no data is read, no service is called and no message is
                // shown.
                if (isInPowerViewerMode())
                {
                    return;
                }

                (string videoNetworkAddress, string adapterId) = videoNetworkDataConfigSelector();
                // Both null and empty count as no adapter recorded.
                var hasConfiguredAdapter = !string.IsNullOrEmpty(adapterId);

                // Fetched before branching because both branches need the adapter list.
                var adapterConfigurationDataList = await systemSettingsServiceClient.GetNetworkAdapterConfigurationsAsync();
                if (hasConfiguredAdapter)
                {
                    // Builds, for each reported adapter, a pair telling whether its id matches the
                    // recorded id and whether its IP address matches the recorded address, both
                    // compared case-insensitively; the query is deferred, so each Any below
                    // enumerates the fetched list again.
                    var configurationMatches = adapterConfigurationDataList.Select(x => new {
                                x, matchesConfiguredNetworkAdapterId = string.Equals(x.AdapterId, adapterId, StringComparison.OrdinalIgnoreCase)
                            })
                            .Select(a => new { a, matchesConfiguredNetworkAdapterIpAddress = string.Equals(a.x.IpAddress, videoNetworkAddress, StringComparison.OrdinalIgnoreCase) })
                            .Select(a => (a.a.matchesConfiguredNetworkAdapterId, a.matchesConfiguredNetworkAdapterIpAddress));

                    var result = configurationMatches.Any(x => x.matchesConfiguredNetworkAdapterId && x.matchesConfiguredNetworkAdapterIpAddress);

                    if (!result)
                    {
                        var adapterIdMatchesButNotIpAddress = configurationMatches.Any(x => x.matchesConfiguredNetworkAdapterId && !x.matchesConfiguredNetworkAdapterIpAddress);
                        var message = adapterIdMatchesButNotIpAddress ? Ixdalin.Vms.Config.Resources.Resources.ConfirmSelectVideoNetworkAdapter : Ixdalin.Vms.Config.Resources.Resources.SelectVideoNetworkAdapter;

                        uiMessageService.ShowInformation(message);

                    }
                }
                else if (adapterConfigurationDataList.Count > 1)
                {
                    // When no adapter is recorded, a message appears only for two or more reported
                    // adapters; with zero or one the check stays silent.
                    uiMessageService.ShowInformation(Ixdalin.Vms.Config.Resources.Resources.SelectVideoNetworkAdapter);
                }

            }
            catch (Exception ex)when (!ExceptionHandler.IsCritical(ex))
            {
                // Covers failures of the service call as well, so callers of ExecuteAsync do not
                // see non-critical exceptions.
                uiMessageService.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Lets message display be replaced through the internal constructor.
        /// </summary>
        internal interface IGuiMessageService
        {
            DialogResult ShowInformation(string text);

            DialogResult ShowError(string text);
        }

        /// <summary>
        /// Default used by the public constructor; it forwards to the host's MessageBox.
        /// </summary>
        private class MessageBoxGuiMessageService : IGuiMessageService
        {
            public DialogResult ShowInformation(string text)
            {
                return MessageBox.ShowInformation(text);
            }

            public DialogResult ShowError(string text)
            {
                return MessageBox.ShowError(text);
            }
        }
    }
}
