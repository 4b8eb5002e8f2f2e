/*
 * Backs a map options page. It lists a "no map provider" entry followed by the factory's
 * providers, holds the chosen index and API key, and keeps a tile provider for the current choice
 * so that access can be tested. Changing the selection rebuilds the tile provider and recomputes
 * the key-required, test-enabled and reset-warning flags. ApplyChanges writes the choice and key
 * into the configuration object read at construction. When switching between having a provider and
 * having none, it first clears camera geo information, sub-maps and viewports, then publishes a
 * change message. Dispose releases the last tile provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Frontend.Framework.Common;
using Ixdalin.Utilities;
using Ixdalin.Vms.Frontend.ConfigClient.SharedControls.MapControl;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;

namespace Ixdalin.Vms.Config.Options
{
    public sealed class MapConfigurationViewModel : BindableBase, IDisposable
    {
        private string apiTestResultMessage = string.Empty;

        private readonly IMediator mediator;
        private readonly IMapProviderFactory mapProviderFactory;
        private readonly Action<Action> dispatchToUiThreadAction;
        private readonly IMapConfiguration mapConfigDataObject;
        private readonly IGeoInformationAccess geoInformationAccess;

        /// <summary>
        /// Built by RefreshTileProvider for the selected entry, stays null for the no-provider
        /// entry, and is disposed before being replaced.
        /// </summary>
        private ITileProvider currentTileProvider;
        private int selectedMapProviderIndex;
        private bool isApiKeyRequired;
        private bool isApiTestEnabled;
        /// <summary>
        /// Makes PerformApiTestAsync ignore calls while a test is in flight, and keeps
        /// IsApiTestEnabled false until the test completes.
        /// </summary>
        private bool isApiTestRunning;
        private bool isResetGeoMapDataWarning;

        /// <summary>
        /// Index 0 is always the no-provider entry with a null Id, followed by the factory's infos
        /// in their order.
        /// </summary>
        public IList<MapProviderInfo> MapProviders { get; }

        public int SelectedMapProviderIndex
        {
            get => this.selectedMapProviderIndex;
            set
            {
                // Only an actual change of index rebuilds the tile provider.
                if (this.SetProperty(ref this.selectedMapProviderIndex, value))
                {
                    this.RefreshTileProvider();
                }
            }
        }

        /// <summary>
        /// Editing the key does not rebuild the tile provider; PerformApiTestAsync refreshes first
        /// so the test uses the current key.
        /// </summary>
        public string ApiKey { get; set; }

        public bool IsApiKeyRequired
        {
            get => this.isApiKeyRequired;
            private set => this.SetProperty(ref this.isApiKeyRequired, value);
        }

        public bool IsApiTestEnabled
        {
            get => this.isApiTestEnabled;
            private set => this.SetProperty(ref this.isApiTestEnabled, value);
        }

        public string ApiTestResultMessage
        {
            get => this.apiTestResultMessage;
            private set => this.SetProperty(ref this.apiTestResultMessage, value);
        }

        public bool IsResetGeoMapDataWarning
        {
            get => this.isResetGeoMapDataWarning;
            private set => this.SetProperty(ref this.isResetGeoMapDataWarning, value);
        }

        public MapConfigurationViewModel(IMediator mediator, IMapProviderFactory mapProviderFactory, IGeoInformationAccess geoInformationAccess, Action<Action> dispatchToUiThreadAction)
        {
            this.mediator = mediator;
            this.dispatchToUiThreadAction = dispatchToUiThreadAction;
            this.geoInformationAccess = geoInformationAccess;

            this.mapProviderFactory = mapProviderFactory;
            var noMapProvider = new MapProviderInfo(null, Resources.Resources.NoMapProvider);
            this.MapProviders = new[] { noMapProvider }
                .Concat(this.mapProviderFactory.MapProviderInfos).ToArray();

            this.mapConfigDataObject = this.geoInformationAccess.GetMapConfiguration(Guid.Empty);
            // Tries an exact Id match first, then a provider whose Id starts with the stored Id
            // plus a dot (stored "A" matches "A.B"), and otherwise falls back to the no-provider
            // entry. A null stored Id matches that entry directly.
            var selectedMapProvider = this.MapProviders.FirstOrDefault(x => x.Id == this.mapConfigDataObject.MapProviderId)
                                      ?? this.MapProviders.FirstOrDefault(x =>
                                          x.Id?.StartsWith(this.mapConfigDataObject.MapProviderId + ".") ?? false)
                                      ?? this.MapProviders.First();
            // The key is set before the refresh below because CreateTileProvider is given ApiKey.
            this.ApiKey = GetEffectiveApiKey(this.mapConfigDataObject);
            this.selectedMapProviderIndex = this.MapProviders.IndexOf(selectedMapProvider);
            this.RefreshTileProvider();
        }

        public async Task PerformApiTestAsync()
        {
            if (this.isApiTestRunning)
            {
                return;
            }

            // Rebuilds the provider so a key edited since the last selection change is tested.
            this.RefreshTileProvider();

            if (this.currentTileProvider == null)
            {
                return;
            }

            this.isApiTestRunning = true;
            this.UpdateState();
            this.ApiTestResultMessage = string.Empty;

            // A null result means success; any text is failure detail appended under the fail
            // message.
            var apiTestResultMessage = await this.currentTileProvider.TestAccessAsync();

            // The continuation after the await may not be on the UI thread, so the bindable state
            // is updated through the supplied dispatcher.
            this.dispatchToUiThreadAction(() =>
            {
                this.isApiTestRunning = false;
                this.UpdateState();
                this.ApiTestResultMessage = apiTestResultMessage == null ? Resources.Resources.MapApiTestOk : Resources.Resources.MapApiTestFail + Environment.NewLine + apiTestResultMessage;
            });
        }

        public void ApplyChanges()
        {
            var hasMapConfigurationChanged = false;
            var isResetGeoMapDataRequired = false;
            var newMapProviderId = this.MapProviders[this.SelectedMapProviderIndex].Id;
            if (this.mapConfigDataObject.MapProviderId != newMapProviderId)
            {
                // Must be evaluated before MapProviderId is overwritten, since it compares the
                // stored Id with the new one.
                isResetGeoMapDataRequired = this.IsResetGeoMapDataRequired(newMapProviderId);
                this.mapConfigDataObject.MapProviderId = newMapProviderId;
                hasMapConfigurationChanged = true;

                if (isResetGeoMapDataRequired)
                {
                    this.ResetToNonGeoMap();
                }
            }

            if (GetEffectiveApiKey(this.mapConfigDataObject) != this.ApiKey)
            {
                this.mapConfigDataObject.MapProviderApiKey = this.ApiKey;
                hasMapConfigurationChanged = true;
            }

            if (hasMapConfigurationChanged)
            {
                // The flag tells listeners whether geo data was cleared.
                this.mediator.Publish(new MapConfigurationChangedMessage(isResetGeoMapDataRequired));
            }
        }

        private void ResetToNonGeoMap()
        {
            foreach (var cameraGeoInformation in this.geoInformationAccess.GetAllCameraGeoInformation(Guid.Empty))
            {
                this.geoInformationAccess.RemoveCameraGeoInformation(cameraGeoInformation);
            }

            // The sequence is snapshotted with ToArray before removing items from it.
            foreach (var subMap in this.geoInformationAccess.GetAllSubMaps(Guid.Empty).ToArray())
            {
                this.geoInformationAccess.RemoveSubMap(subMap);
            }

            foreach (var viewport in this.geoInformationAccess.GetAllMapViewports(Guid.Empty).ToArray())
            {
                this.geoInformationAccess.RemoveMapViewport(viewport);
            }
        }

        /// <summary>
        /// True only when moving between no provider and some provider. For example, null to "X"
        /// gives true, while "X" to "Y" gives false.
        /// </summary>
        private bool IsResetGeoMapDataRequired(string newMapProviderId)
        {
            return string.IsNullOrEmpty(this.mapConfigDataObject.MapProviderId)
                   != string.IsNullOrEmpty(newMapProviderId);
        }

        private void RefreshTileProvider()
        {
            this.ClearCurrentTileProvider();

            var mapProviderId = this.MapProviders[this.SelectedMapProviderIndex].Id;
            if (!string.IsNullOrEmpty(mapProviderId))
            {
                this.currentTileProvider = this.mapProviderFactory.CreateTileProvider(mapProviderId, this.ApiKey);
            }

            this.UpdateState();

            // Drops any result that belonged to the previous provider or key.
            this.ApiTestResultMessage = string.Empty;
        }

        private void UpdateState()
        {
            var mapProviderId = this.MapProviders[this.SelectedMapProviderIndex].Id;
            this.IsApiKeyRequired = this.mapProviderFactory.RequiresApiKey(mapProviderId);
            this.IsApiTestEnabled = this.currentTileProvider != null && !this.isApiTestRunning;
            // Warns whether applying the current selection would clear geo data.
            this.IsResetGeoMapDataWarning = this.IsResetGeoMapDataRequired(mapProviderId);
        }

        /// <summary>
        /// Disposes the provider only if it implements IDisposable.
        /// </summary>
        private void ClearCurrentTileProvider()
        {
            (this.currentTileProvider as IDisposable)?.Dispose();
            this.currentTileProvider = null;
        }

        private static string GetEffectiveApiKey(IMapConfiguration mapConfiguration)
        {
            // Normalises a null stored key to an empty string for comparison with ApiKey.
            return !string.IsNullOrEmpty(mapConfiguration.MapProviderApiKey)
                ? mapConfiguration.MapProviderApiKey
                : string.Empty;
        }


        /// <summary>
        /// Releases the tile provider created for the last selection.
        /// </summary>
        public void Dispose()
        {
            this.ClearCurrentTileProvider();
        }
    }
}
