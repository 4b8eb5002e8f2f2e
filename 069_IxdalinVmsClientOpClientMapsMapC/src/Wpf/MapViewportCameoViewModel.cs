/*
 * Adds hotspot double-click handling to the base map view model. The base builds the tiles, core
 * map and preview services from the same constructor arguments. This class only keeps the action
 * provider service and wraps its call in a command the view can bind to.
 */
using System;
using System.Windows.Input;
using Ixdalin.Frontend.Framework.Wpf;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Search;
using Ixdalin.Vms.Shared;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf
{
    /// <summary>
    /// The map of a map viewport pane: a double click on a hotspot does what its object stands for (a camera is shown).
    /// </summary>
    public class MapViewportCameoViewModel : MapViewModel
    {
        private readonly IActionProviderService actionProviderService;

        public MapViewportCameoViewModel(ITileProvider tileProvider, ISearchProvider searchProvider, MapData mapData,
            IActionProviderService actionProviderService, PreviewServices previewServices, Func<int> getMonitorNumber)
            : base(tileProvider, searchProvider, mapData, previewServices, getMonitorNumber)
        {
            this.actionProviderService = actionProviderService;
            HotspotDoubleClickCommand = new DelegateCommand<HotspotViewModel>(OnHotspotDoubleClick);
        }

        public ICommand HotspotDoubleClickCommand { get; }

        /// <summary>
        /// A double click that hits no hotspot arrives as null and does nothing. Otherwise the
        /// hotspot's displayable is passed on, and what it triggers is left to the service.
        /// </summary>
        private void OnHotspotDoubleClick(HotspotViewModel hotspot)
        {
            if (hotspot != null)
            {
                actionProviderService.PerformAction(hotspot.Displayable);
            }
        }
    }
}
