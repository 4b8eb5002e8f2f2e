using System.Windows;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    /// <summary>
    /// The map's attached properties, inherited down the element tree: the viewport state every layer draws for,
    /// the bounds the viewport may move in, and the tile provider of the tile layers.
    /// </summary>
    public static class Map
    {
        public static readonly DependencyProperty ViewportStateProperty = DependencyProperty.RegisterAttached(
            "ViewportState", typeof(ViewportState), typeof(Map),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty ViewportBoundsProperty = DependencyProperty.RegisterAttached(
            "ViewportBounds", typeof(ViewportBounds), typeof(Map),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty TileProviderProperty = DependencyProperty.RegisterAttached(
            "TileProvider", typeof(ITileProvider), typeof(Map),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static ViewportState GetViewportState(DependencyObject element) => (ViewportState)element.GetValue(ViewportStateProperty);

        public static void SetViewportState(DependencyObject element, ViewportState value) => element.SetValue(ViewportStateProperty, value);
    }
}
