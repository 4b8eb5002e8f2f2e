/*
 * Builds the list of IPv4 network adapters offered in the network adapter editor and opens that
 * editor as a modal window. Execute reads the first VideoNetworkDataObject from the broker, asks
 * the system settings service for adapter configurations, refills the adapter list of the model
 * held by the model provider, and picks the selected entry. It then builds the view model and
 * hands it to the window service. The fields serviceMessage and categoryInfo carry a status from
 * GetNetworkAdapterConfigurations to CreateAndSetNetworkAdapterEditorViewModel, so they are reset
 * at the start of Execute and read only after the fetch. The window service is nested here, and
 * the internal constructor accepts another IGuiWindowsService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using Ixdalin.Frontend.Framework.Wpf;
using Ixdalin.Frontend.Framework.Wpf.Controls;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Vms.Config.Resources;
using Ixdalin.Vms.Config.ServiceClients;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Models.NetworkAdapter;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Wpf.Devices.NetworkAdapter;
using Ixdalin.Vms.Frontend.ConfigClient.Wpf.Styles.Utilities;
using Ixdalin.Vms.Shared.WebServices.Contracts.SystemSettings;
using JetBrains.Annotations;
using log4net;
using ObjectRepository;
using ObjectRepository.Packages.SystemSettings;
using System.Net;
using System.Net.Sockets;

namespace Ixdalin.Vms.Config.Command
{
    internal class NetworkAdapterSettingsCommand : ICommand
    {
        #region Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(NetworkAdapterSettingsCommand));
        private readonly IObjectBroker broker;
        private readonly INetworkAdapterEditorViewModelFactory viewModelFactory;
        private readonly INetworkAdapterEditorModelProvider modelProvider;
        /// <summary>
        /// Status text for the editor. GetNetworkAdapterConfigurations sets it, and it is copied
        /// into the view model's Message.
        /// </summary>
        private string serviceMessage = string.Empty;
        private readonly ISystemSettingsServiceClient systemSettingsServiceClient;
        private readonly IGuiWindowsService guiService;
        /// <summary>
        /// Severity paired with serviceMessage. A value of Error also makes the view model's
        /// HasError true.
        /// </summary>
        private CommonInfoCategory categoryInfo;
        #endregion
        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkAdapterSettingsCommand"/> class.
        /// </summary>
        ///
        public NetworkAdapterSettingsCommand([NotNull] IObjectBroker broker, [NotNull] INetworkAdapterEditorViewModelFactory factory, [NotNull] INetworkAdapterEditorModelProvider modelProvider, [NotNull] ISystemSettingsServiceClient settingsServiceClient)
            : this(broker, factory, modelProvider, settingsServiceClient, new GuiWindowsService())
        {
        }

        /// <summary>
        /// All five dependencies are checked for null before they are stored. The public
        /// constructor passes the nested GuiWindowsService, which opens the editor over the host
        /// main form.
        /// </summary>
        internal NetworkAdapterSettingsCommand([NotNull] IObjectBroker broker, [NotNull] INetworkAdapterEditorViewModelFactory factory, [NotNull] INetworkAdapterEditorModelProvider modelProvider, [NotNull] ISystemSettingsServiceClient settingsServiceClient, [NotNull] IGuiWindowsService guiService)
        {
            ArgumentGuard.VerifyNullObject(broker, nameof(broker));
            ArgumentGuard.VerifyNullObject(factory, nameof(factory));
            ArgumentGuard.VerifyNullObject(modelProvider, nameof(modelProvider));
            ArgumentGuard.VerifyNullObject(settingsServiceClient, nameof(settingsServiceClient));
            ArgumentGuard.VerifyNullObject(guiService, nameof(guiService));

            this.broker = broker;
            this.viewModelFactory = factory;
            this.modelProvider = modelProvider;
            this.systemSettingsServiceClient = settingsServiceClient;
            this.guiService = guiService;
        }
        #endregion
        #region ICommand Members

        /// <summary>
        /// Gets the name to be used in purely user-related scenarios: Tooltip, menu-entry etc.
        /// May be resource dependent.
        /// </summary>
        public string Name => "NetworkAdapterSettings";

        #endregion

        /// <summary>
        /// Executes the command.
        /// </summary>
        public void Execute()
        {
            // Both values are reset so a status from an earlier run does not carry over. The fetch
            // below overwrites them only when the list is empty, when the stored adapter is
            // missing, or when the call fails.
            this.serviceMessage = string.Empty;
            this.categoryInfo = CommonInfoCategory.Information;
            var videoNetworkObject = this.broker.GetFirst<VideoNetworkDataObject>();
            // The result is null when the service returns nothing or throws before the list
            // exists. It is an empty list when adapters are returned but none has an IPv4 address.
            List<NetworkAdapterModel> result = GetNetworkAdapterConfigurations(videoNetworkObject.NetworkAdapterId);
            // The provider returns the same model on every call, so the list is cleared first to
            // stop adapters from an earlier run piling up.
            this.modelProvider.Model.NetworkAdapters.Clear();
            NetworkAdapterEditorViewModel adapterEditorViewModel;
            // This test is false for both a null and an empty result, so both cases fall into the
            // else branch.
            if (result?.Count > 0)
            {
                this.modelProvider.Model.NetworkAdapters.AddRange(result);

                // If the stored adapter id is among the fetched adapters, that adapter is
                // selected. Otherwise a placeholder is put at the top of the list and selected
                // instead.
                if (!string.IsNullOrEmpty(videoNetworkObject.NetworkAdapterId) && this.modelProvider.Model?.NetworkAdapters?.FirstOrDefault(x => x.AdapterId == videoNetworkObject.NetworkAdapterId) != null)
                {
                    this.UpdateSelectedNetworkAdapter(videoNetworkObject);
                }
                else
                {
                    this.CreateAndAddEmptyNetworkAdapterModel();
                }

                adapterEditorViewModel = this.CreateAndSetNetworkAdapterEditorViewModel();
            }
            else
            {
                // No adapters came from the service. With no stored id, the list holds only the
                // placeholder. With a stored id, an entry is rebuilt from the stored values so the
                // saved adapter still appears and stays selected.
                if (string.IsNullOrEmpty(videoNetworkObject.NetworkAdapterId))
                {
                    CreateAndAddEmptyNetworkAdapterModel();
                }
                else
                {
                    var model = new NetworkAdapterModel
                    {
                        LocalHostIPv4Address = videoNetworkObject.LocalHostIPv4Address,
                        NetworkAdapterName = videoNetworkObject.NetworkAdapterName,
                        AdapterId = videoNetworkObject.NetworkAdapterId
                    };

                    this.modelProvider.Model.NetworkAdapters.Add(model);
                    this.UpdateSelectedNetworkAdapter(videoNetworkObject);
                }
                adapterEditorViewModel = this.CreateAndSetNetworkAdapterEditorViewModel();
            }

            // The view model is null when the factory returns a different type. The default window
            // service then shows nothing.
            guiService?.ShowNetworkAdapterEditorWindow(adapterEditorViewModel);
        }

        private List<NetworkAdapterModel> GetNetworkAdapterConfigurations(string networkAdapterId)
        {
            List<NetworkAdapterModel> result = null;
            try
            {
                var adapters = systemSettingsServiceClient.GetNetworkAdapterConfigurations();
                if (adapters != null && adapters.Count > 0)
                {
                    result = new List<NetworkAdapterModel>();
                    foreach (NetworkAdapterConfigurationData networkAdapterInfo in adapters)
                    {
                        if (IPAddress.TryParse(networkAdapterInfo.IpAddress, out IPAddress address) &&
                            address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            result.Add(new NetworkAdapterModel
                            {
                                AdapterType = networkAdapterInfo.AdapterType,
                                NetworkAdapterName = networkAdapterInfo.Name,
                                AdapterId = networkAdapterInfo.AdapterId,
                                LocalHostIPv4Address = networkAdapterInfo.IpAddress
                            });
                        }
                    }
                }

                // A null result fails both tests and sets no status here. An empty list sets an
                // error. A non-empty list that lacks the stored id sets a warning.
                if (result?.Count == 0)
                {
                    this.serviceMessage = Ixdalin.Vms.Config.Resources.Resources.NoNetworkAdapterAvailableError;
                    this.categoryInfo = CommonInfoCategory.Error;
                }
                else if (!string.IsNullOrEmpty(networkAdapterId) && result != null && result.FirstOrDefault(x => x.AdapterId == networkAdapterId) == null)
                {
                    this.serviceMessage = Ixdalin.Vms.Config.Resources.Resources.ConfiguredNetworkAdapterWarning;
                    this.categoryInfo = CommonInfoCategory.Warning;
                }
            }
            catch (CommunicationException ex)
            {
                Logger.Error("Failed to connect with System Setting Service" + ex.Message);
                this.serviceMessage = Ixdalin.Vms.Config.Resources.Resources.NetworkAdapterServiceError;
                this.categoryInfo = CommonInfoCategory.Error;
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to connect with System Setting Service to get network adapter configuration." + ex.Message);
                this.serviceMessage = Ixdalin.Vms.Config.Resources.Resources.NetworkAdapterServiceError;
                this.categoryInfo = CommonInfoCategory.Error;
            }
            return result;
        }

        /// <summary>
        /// Selects the entry whose AdapterId matches the stored id, or null if none matches.
        /// </summary>
        private void UpdateSelectedNetworkAdapter(VideoNetworkDataObject videoNetworkObject)
        {
            this.modelProvider.Model.SelectedNetworkAdapter = this.modelProvider.Model.NetworkAdapters
                            .FirstOrDefault(x => x.AdapterId == videoNetworkObject.NetworkAdapterId);
        }

        /// <summary>
        /// The placeholder uses StrSelectOne as its AdapterId. It goes in at index 0, so it heads
        /// the list and is the entry selected by the next line.
        /// </summary>
        private void CreateAndAddEmptyNetworkAdapterModel()
        {
            var emptyAdapterModel = new NetworkAdapterModel { AdapterId = NetworkAdapterModel.StrSelectOne };
            this.modelProvider.Model.NetworkAdapters.Insert(0, emptyAdapterModel);
            this.modelProvider.Model.SelectedNetworkAdapter = this.modelProvider.Model.NetworkAdapters[0];
        }

        /// <summary>
        /// The factory builds the view model from the provider's model. The status fields are
        /// applied only when the result is a NetworkAdapterEditorViewModel. HasError is true for an
        /// Error category or when the selected view model's AdapterId equals "Select One".
        /// </summary>
        private NetworkAdapterEditorViewModel CreateAndSetNetworkAdapterEditorViewModel()
        {
            NetworkAdapterEditorViewModel networkAdapterEditorViewModel = null;

            ModelWrapperViewModel<NetworkAdapterEditorModel> adapterEditorViewModel = this.viewModelFactory.CreateNetworkAdapterViewModel(this.modelProvider);
            if (adapterEditorViewModel is NetworkAdapterEditorViewModel viewModel)
            {
                var networkAdapterId = viewModel?.SelectedNetworkAdapterViewModel?.AdapterId ?? string.Empty;
                networkAdapterEditorViewModel = viewModel;
                viewModel.Message = this.serviceMessage;
                viewModel.Category = this.categoryInfo;
                viewModel.HasError = this.categoryInfo == CommonInfoCategory.Error || networkAdapterId.Equals("Select One");
            }
            return networkAdapterEditorViewModel;
        }

        /// <summary>
        /// The window-showing step is behind this interface so the internal constructor can supply
        /// a different implementation.
        /// </summary>
        internal interface IGuiWindowsService
        {
            void ShowNetworkAdapterEditorWindow(NetworkAdapterEditorViewModel viewModel);
        }

        private class GuiWindowsService : IGuiWindowsService
        {
            public void ShowNetworkAdapterEditorWindow(NetworkAdapterEditorViewModel viewModel)
            {
                if (viewModel != null)
                {
                    // The window is created with the host main form's handle and shown modally. A
                    // null view model skips this.
                    var window = WinFormsIntegration.CreateWindow(viewModel, GuiHost.Application.MainForm.Handle);
                    window.Title = Ixdalin.Vms.Config.Resources.Resources.NetworkAdapterSettingsDialogue;
                    window.ShowDialog();
                }
            }
        }
    }
}
