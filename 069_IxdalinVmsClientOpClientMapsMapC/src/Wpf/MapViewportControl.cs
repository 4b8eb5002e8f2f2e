/*
 * Shows a MapViewModel as a tile layer under a MapPanel of hotspot dots, both in one grid. Each
 * new DataContext goes through Show, which unhooks the old view model, rebuilds the dots, hooks
 * ViewportStateChanged and sends the current size, so the map core knows the control's size and
 * the attached viewport state follows the core. A double left click on a dot hands that hotspot to
 * the pane's command.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf
{
    /// <summary>
    /// The view of a map (its DataContext a MapViewModel): the provider's tiles and the camera hotspots at their
    /// locations; it tells the map its size, and a double click on a hotspot runs the pane's hotspot command.
    /// </summary>
    public class MapViewportControl : UserControl
    {
        private readonly MapTileLayer tileLayer = new MapTileLayer();
        private readonly MapPanel hotspotLayer = new MapPanel();
        private MapViewModel viewModel;

        public MapViewportControl()
        {
            var grid = new Grid();
            // Added before the hotspot layer, so the tiles draw beneath the dots.
            grid.Children.Add(tileLayer);
            grid.Children.Add(hotspotLayer);
            Content = grid;
            DataContextChanged += (s, e) => Show(e.NewValue as MapViewModel);
            // Before any view model is set, the size change is dropped; Show sends RenderSize
            // itself later.
            SizeChanged += (s, e) => viewModel?.MapCore.SetRenderSize(e.NewSize);
        }

        private void Show(MapViewModel newViewModel)
        {
            if (viewModel != null)
            {
                viewModel.MapCore.ViewportStateChanged -= OnViewportStateChanged;
            }

            viewModel = newViewModel;
            // Dots are cleared even when the new view model is null, so a removed map leaves no
            // hotspots behind.
            hotspotLayer.Children.Clear();
            if (viewModel == null)
            {
                return;
            }

            // With the geo map off no tile provider is set, which leaves only the hotspots.
            tileLayer.TileProvider = viewModel.IsGeoMapEnabled ? viewModel.TileProvider : null;
            foreach (var hotspot in viewModel.Hotspots)
            {
                var element = new Ellipse { Width = 16, Height = 16, Fill = Brushes.RoyalBlue, DataContext = hotspot, ToolTip = hotspot.Name };
                MapPanel.SetLocation(element, hotspot.Location);
                element.MouseLeftButtonDown += OnHotspotMouseDown;
                hotspotLayer.Children.Add(element);
            }

            viewModel.MapCore.ViewportStateChanged += OnViewportStateChanged;
            viewModel.MapCore.SetRenderSize(RenderSize);
            // Called once directly so the viewport state is set before the core's first change.
            OnViewportStateChanged(null, null);
        }

        private void OnViewportStateChanged(object sender, System.EventArgs e)
        {
            Map.SetViewportState(this, viewModel.MapCore.ViewportState);
        }

        private void OnHotspotMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A ClickCount of 2 makes this a double click; view models other than
            // MapViewportCameoViewModel have no hotspot command, so nothing happens for them.
            if (e.ClickCount == 2 && viewModel is MapViewportCameoViewModel mapViewport)
            {
                mapViewport.HotspotDoubleClickCommand.Execute(((Shape)sender).DataContext);
            }
        }
    }
}
