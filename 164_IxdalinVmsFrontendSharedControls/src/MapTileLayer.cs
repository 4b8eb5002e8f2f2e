/*
 * Shows the tiles of TileProvider under one shared render transform. Each measure pass calls
 * Update, which computes a TileLayout: the rounded zoom plus the tile index range covering the
 * rotated viewport. When the layout changes, the children are rebuilt for the current zoom and up
 * to five coarser levels, reusing existing TileImage objects and their images by descriptor.
 * Cached image bytes are applied at once, and the remaining descriptors are handed to
 * TileRequestScheduler, which fetches the images and applies them on the dispatcher. Children are
 * arranged in tile-pixel space starting at the layout's XMin/YMin, and the render matrix maps that
 * space onto the screen for fractional zoom, rotation and pan.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Ixdalin.Frontend.Framework.Wpf.Utilities;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Cache;
using log4net;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    /// <summary>
    /// A layer that is showing the tiles of the specified tile source. The tile source is defined by the tile source that is set via <see cref="TileProvider"/>.
    /// </summary>
    public class MapTileLayer : Panel
    {
        #region Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(MapTileLayer));
        /// <summary>
        /// This is the number of coarser zoom levels kept as children below the current one, so
        /// lower-resolution tiles fill the view while finer ones load.
        /// </summary>
        private const int PreloadedLevels = 5;
        /// <summary>
        /// Holds the last computed layout, and is null before the first Update and after a provider
        /// change. Update compares against it to decide whether to rebuild the children.
        /// </summary>
        private TileLayout tileLayout;
        #endregion

        #region Dependency properties

        /// <summary>
        /// Defines a dependency property that is bound to the view port state.
        /// </summary>
        public static readonly DependencyProperty ViewportStateProperty = Map.ViewportStateProperty.AddOwner(typeof (MapTileLayer), new FrameworkPropertyMetadata { AffectsMeasure = true });

        /// <summary>
        /// Defines a dependency property that is bound to the <see cref="TileProvider"/>.
        /// </summary>
        public static readonly DependencyProperty TileProviderProperty = Map.TileProviderProperty.AddOwner(typeof (MapTileLayer), new FrameworkPropertyMetadata { AffectsMeasure = true, BindsTwoWayByDefault = true, PropertyChangedCallback = (o, e) => ((MapTileLayer) o).TileProviderChanged(e) });

        /// <summary>
        /// Defines a dependency property that is bound to the <see cref="TileRequestScheduler"/>.
        /// </summary>
        public static readonly DependencyProperty TileRequestSchedulerProperty = DependencyProperty.Register(nameof(TileRequestScheduler), typeof (ITileRequestScheduler), typeof (MapTileLayer), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets an instance of an implementation of <see cref="ITileProvider" /> that provides the actual tiles of the <see cref="Map"/>.
        /// </summary>
        public ITileProvider TileProvider
        {
            get { return (ITileProvider)GetValue(TileProviderProperty); }
            set { SetValue(TileProviderProperty, value); }
        }

        /// <summary>
        /// Gets or sets an implementation of <see cref="ITileRequestScheduler"/> that defines the behavior while requesting and applying tile images.
        /// </summary>
        public ITileRequestScheduler TileRequestScheduler
        {
            get { return (ITileRequestScheduler)GetValue(TileRequestSchedulerProperty); }
            set { SetValue(TileRequestSchedulerProperty, value); }
        }

        #endregion


        public MapTileLayer()
        {
            IsHitTestVisible = false;
            // Update casts RenderTransform to MatrixTransform and only replaces its Matrix, so
            // this must remain a MatrixTransform.
            RenderTransform = new MatrixTransform();
            // A default scheduler is set here because Update returns early while the scheduler is
            // null.
            TileRequestScheduler = new TileRequestScheduler();
        }

        /// <summary>
        /// Update runs first so the children match the current layout before they are measured. The
        /// layer itself claims no space.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            Update();

            foreach (TileImage tileImage in Children)
            {
                // A tile is 256 px at the layout zoom and doubles for each coarser level. For
                // example, with layout zoom 10, a zoom-8 tile is 256 << 2 = 1024 px.
                double tileSize = GetTileSize(tileImage.Descriptor);
                tileImage.Measure(new Size(tileSize, tileSize));
            }
            return new Size();
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (TileImage tileImage in Children)
            {
                double tileSize = GetTileSize(tileImage.Descriptor);
                // The unwrapped XPosition is used rather than Descriptor.X, so copies of a tile
                // wrapped across the map edge land on the correct side. Subtracting 256 * XMin
                // puts the layout's first column at 0. For example, a zoom-8 tile at position 5 in
                // a zoom-10 layout with XMin 20 gives 1024 * 5 - 5120 = 0.
                double x = tileSize * tileImage.XPosition - 256 * tileLayout.XMin;
                double y = tileSize * tileImage.Descriptor.Y - 256 * tileLayout.YMin;
                tileImage.Arrange(new Rect(x, y, tileSize, tileSize));
            }
            return finalSize;
        }

        private double GetTileSize(TileDescriptor tileDescriptor)
        {
            return 256 << (tileLayout.ZoomLevel - tileDescriptor.Zoom);
        }

        private void TileProviderChanged(DependencyPropertyChangedEventArgs e)
        {
            // Clearing the layout and children forces a full rebuild on the next measure, which
            // the AffectsMeasure metadata triggers.
            if (!Equals(e.NewValue, e.OldValue))
            {
                tileLayout = null;
                Children.Clear();
            }
        }

        private TileLayout GetLayout()
        {
            ViewportState viewportState = Map.GetViewportState(this);
            // Tiles are chosen at the nearest whole zoom, and the fractional remainder is absorbed
            // by the scale in the render matrix.
            double zoomLevel = Math.Round(viewportState.ZoomLevel);
            double tileCount = Math.Pow(2, zoomLevel);
            Point center = WebMercatorProjection.Transform(viewportState.Center);
            var viewportCenter = new Point(viewportState.RenderSize.Width / 2, viewportState.RenderSize.Height / 2);
            double mapSize = 256 * Math.Pow(2, viewportState.ZoomLevel);
            // mapSize is the map's pixel size at the exact zoom, so scale is tile units per screen
            // pixel. The projected center is multiplied by tileCount to put it in tile units at
            // the rounded zoom.
            double scale = tileCount / mapSize;
            var tileCenter = new Point(center.X * tileCount, center.Y * tileCount);

            // The matrix maps screen pixels to tile coordinates with the rotation reversed. The
            // bounds of the transformed viewport therefore give an axis-aligned tile range that
            // covers the whole rotated view.
            var transform = new MatrixTransform
            {
                Matrix = Transformations.CreateMatrix(viewportCenter, scale, -viewportState.ViewportRotation, tileCenter)
            };
            Rect bounds = transform.TransformBounds(new Rect(0, 0, viewportState.RenderSize.Width, viewportState.RenderSize.Height));

            // Flooring the bounds keeps partly visible tiles, and the range is inclusive. X may be
            // negative or past the tile count, and GetTilesForLayout wraps it.
            return new TileLayout(
                (int)zoomLevel,
                (int)Math.Floor(bounds.X),
                (int)Math.Floor(bounds.Y),
                (int)Math.Floor(bounds.X + bounds.Width),
                (int)Math.Floor(bounds.Y + bounds.Height));
        }

        /// <summary>
        /// Builds the reverse mapping, from the layer's tile-pixel space to the screen. The scale
        /// is 2 to the power of the fractional zoom part; for example, zoom 10.4 with layout zoom
        /// 10 gives about 1.32.
        /// </summary>
        private Matrix GetRenderTransformMatrix()
        {
            ViewportState viewportState = Map.GetViewportState(this);
            double tileCount = Math.Pow(2, tileLayout.ZoomLevel);
            double scale = Math.Pow(2, viewportState.ZoomLevel) / tileCount;
            Point center = WebMercatorProjection.Transform(viewportState.Center);
            var tileCenter = new Point(center.X * tileCount, center.Y * tileCount);
            // The origin is the viewport center in layer pixels, measured from the XMin/YMin tile
            // corner just as ArrangeOverride offsets the tiles.
            var origin = new Point(256 * (tileCenter.X - tileLayout.XMin), 256 * (tileCenter.Y - tileLayout.YMin));
            var viewportCenter = new Point(viewportState.RenderSize.Width / 2, viewportState.RenderSize.Height / 2);
            return Transformations.CreateMatrix(origin, scale, viewportState.ViewportRotation, viewportCenter);
        }

        /// <summary>
        /// Updates child visuals of this layer based on the current state of ViewportState.
        /// </summary>
        private void Update()
        {
            // Without a viewport, provider or scheduler, the children and the render matrix are
            // left unchanged.
            if (Map.GetViewportState(this) == null || TileProvider == null || TileRequestScheduler == null)
            {
                return;
            }

            TileLayout newTileLayout = GetLayout();
            // Children are rebuilt only when the tile range or zoom changes. A pan or rotation
            // inside the same layout only updates the matrix below.
            if (!newTileLayout.Equals(tileLayout))
            {
                tileLayout = newTileLayout;

                List<TileImage> currentTiles = Children.OfType<TileImage>().ToList();
                List<TileImage> newTiles = GetTilesForLayout(currentTiles);
                // The children are re-added in the order built, coarsest zoom first, so finer
                // tiles are drawn over coarser ones.
                Children.Clear();
                newTiles.ForEach(s => Children.Add(s));

                var tileProvider = TileProvider;
                var cachingTileProvider = tileProvider as ICachingTileProvider;

                // request and apply images for tiles without a source
                var imagesToLoad = newTiles
                    .Where(s => s.Source == null)
                    .GroupBy(s => s.Descriptor)
                    .Select(s => new
                    {
                        descriptor = s.Key,
                        targetTiles = s.ToList(),
                        cachedImageData = cachingTileProvider?.GetCachedOrDefault(s.Key)
                    })
                    .ToArray();

                var cachedDataToBeApplied = imagesToLoad
                    .Where(s => s.cachedImageData != null)
                    .ToArray();

                // Except compares these same anonymous instances, which leaves only the
                // descriptors that had no cached bytes.
                var imagesToBeRequested = imagesToLoad.Except(cachedDataToBeApplied);

                // Each request is wrapped in a Func<Task> so the scheduler decides when it starts.
                // The captured tileProvider is the one current during this Update.
                TileRequestScheduler.RunAsync(
                    imagesToBeRequested.Select(s => (Func<Task>)(() => RequestAndApplyImageAsync(tileProvider, s.descriptor, s.targetTiles))));

                // apply cached images directly
                foreach (var imageToLoad in cachedDataToBeApplied)
                {
                    // Cached images are applied synchronously and without the fade-in animation.
                    ApplyImage(imageToLoad.cachedImageData, imageToLoad.targetTiles, false);
                }
            }

            ((MatrixTransform)RenderTransform).Matrix = GetRenderTransformMatrix();
        }

        private List<TileImage> GetTilesForLayout(List<TileImage> currentTiles)
        {
            var newTiles = new List<TileImage>();

            // This keeps one existing image per descriptor. A new tile with no image whose
            // descriptor is here takes that image immediately.
            Dictionary<TileDescriptor, ImageSource> in_use = currentTiles.Where(s => s.Source != null)
                .GroupBy(s => s.Descriptor)
                .ToDictionary(s => s.Key, s => s.First().Source);

            // Every current tile is listed by descriptor, and GetOrCreateTile consumes these lists
            // so each old TileImage is reused at most once. Tiles that are not reused drop out
            // when Children is cleared.
            Dictionary<TileDescriptor, List<TileImage>> to_be_reused = currentTiles.GroupBy(s => s.Descriptor)
                .ToDictionary(s => s.Key, s => s.ToList());

            // Zooms run from up to five levels below the layout zoom to the layout zoom. The top
            // is capped by the source's maximum, so past it the highest available level is scaled
            // up through GetTileSize.
            int minZoom = Math.Max(tileLayout.ZoomLevel - PreloadedLevels, 0);
            int maxZoom = Math.Min(TileProvider.TileSource.MaxZoomLevel, tileLayout.ZoomLevel);
         
            for (int zoom = minZoom; zoom <= maxZoom; zoom++)
            {
                var count = 1 << zoom;
                // factor is the number of layout-zoom tiles per tile at this zoom, and the layout
                // range is divided by it.
                var factor = 1 << (tileLayout.ZoomLevel - zoom);

                // Flooring a double rounds negative indices down, where integer division would
                // truncate toward zero. For example, XMin -3 with factor 2 gives -2, not -1.
                int xStart = (int) Math.Floor(1.0 * tileLayout.XMin / factor);
                int xEnd = tileLayout.XMax / factor;
                int yStart = Math.Max(tileLayout.YMin / factor, 0);
                // Rows are clamped to 0 through 2^zoom - 1, because only columns wrap.
                int yEnd = Math.Min(tileLayout.YMax / factor, (1 << zoom) - 1);

                for (int y = yStart; y <= yEnd; y++)
                {
                    for (int x = xStart; x <= xEnd; x++)
                    {
                        // The double modulo wraps negative columns into range. For example, x = -1
                        // with count 4 gives ((-1 % 4) + 4) % 4 = 3, while XPosition keeps -1.
                        TileDescriptor descriptor = new TileDescriptor(((x % count) + count) % count, y, zoom);
                        TileImage newTile = GetOrCreateTile(descriptor, x, to_be_reused);
                        newTiles.Add(newTile);

                        ImageSource source;
                        if (newTile.Source == null && in_use.TryGetValue(descriptor, out source))
                        {
                            newTile.Source = source;
                        }
                    }
                }
            }

            return newTiles;
        }

        /// <summary>
        /// Takes the first unused tile for the descriptor and removes it from the list, so it
        /// cannot be handed out twice. XPosition is updated because the same descriptor can appear
        /// at another unwrapped column.
        /// </summary>
        private static TileImage GetOrCreateTile(TileDescriptor descriptor, int xPosition,
            Dictionary<TileDescriptor, List<TileImage>> tilesByDescriptor)
        {
            List<TileImage> reusableTiles;
            if (tilesByDescriptor.TryGetValue(descriptor, out reusableTiles) && reusableTiles.Count > 0)
            {
                TileImage reusableTile = reusableTiles[0];
                reusableTile.XPosition = xPosition;
                reusableTiles.RemoveAt(0);
                return reusableTile;
            }
            return new TileImage(descriptor, xPosition);
        }

        private async Task RequestAndApplyImageAsync(ITileProvider tileProvider, TileDescriptor descriptor, IEnumerable<TileImage> tiles)
        {
            if (Dispatcher == null)
            {
                return;
            }

            try
            {
                // Only TileRequestException is caught here. Any other exception faults the
                // returned task, which goes back to the scheduler.
                byte[] imageData = await tileProvider.GetAsync(descriptor);

                // The image is applied on the UI thread at Background priority, with the fade-in
                // animation.
                await Dispatcher.BeginInvoke(DispatcherPriority.Background,
                    new Action(() => ApplyImage(imageData, tiles, true)));
            }
            catch (TileRequestException ex)
            {
                Logger.WarnFormat("Failed to request tile image - TileRequestException: '{0}'", ex.Message);
            }
        }

        /// <summary>
        /// The bytes are decoded once and the same bitmap is set on every tile sharing the
        /// descriptor. If decoding fails, the error is logged and those tiles stay without an
        /// image.
        /// </summary>
        private void ApplyImage(byte[] imageData, IEnumerable<TileImage> tiles, bool withAnimation)
        {
            try
            {
                BitmapImage newImage = ImageUtils.CreateBitmapImage(imageData);

                foreach (TileImage tileImage in tiles)
                {
                    tileImage.SetImage(newImage, withAnimation);
                }
            }
            catch (FileFormatException ex)
            {
                // Cannot deserialize BitmapImage from imageData.
                // Abort here and accept that the tile will have no image.
                Logger.WarnFormat("Failed to decode tile image - FileFormatException: '{0}'", ex.Message);
            }
        }
    }
}
