/*
 * Shows a map viewport inside a cameo. The constructor loads the server's map data, builds the
 * tile and search providers and a view model, and centres the view on the viewport carried by the
 * displayable. All instances share a static pool of Windows Forms hosts that wrap the WPF map
 * control. ReplaceView and SetUpContent take or attach a host, bind it to this view model and
 * apply the viewport again, while ClearMapViewportHost unbinds the host and returns it to the
 * pool. The view state round-trips as JSON, hotspot hit tests decide click, double-click,
 * selection and context-menu behaviour, and the map can be rendered to an image.
 */
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Utilities;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.ImageService;
using Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf;
using Ixdalin.Vms.Client.Shared.StreamVisualization;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ICameoDisplayable = Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables.ICameoDisplayable;
using IActionProviderService = Ixdalin.Vms.Shared.IActionProviderService;
using Newtonsoft.Json;
using ObjectRepository.Packages.Devices;
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ixdalin.Frontend.Framework.Support.Wpf;
using Ixdalin.Vms.Support.Infrastructure.Support.GeoLocation;
using Point = System.Drawing.Point;
using Image = System.Drawing.Image;
using Size = System.Drawing.Size;
using log4net;
using Control = System.Windows.Forms.Control;
using CultureInfo = System.Globalization.CultureInfo;
using DockStyle = System.Windows.Forms.DockStyle;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.CameoContent
{
    internal partial class MapViewportCameoContent : CameoContentBase, IMapViewportCameoContent, ICameoContentContainingObjects, ICameoContentPersistentViewState, ICameoContentImageProvider
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(MapViewportCameoContent));

        /// <summary>
        /// Shared by every instance: hosts handed back by ClearMapViewportHost are reused by
        /// GetMapViewportHost for any other map cameo, which is why their DataContext is reset
        /// before pooling.
        /// </summary>
        private static List<StyleableElementHost> mapViewportPool = new List<StyleableElementHost>();

        /// <summary>
        /// Snapshot size multiplier: a 400 by 300 control renders to an 800 by 600 bitmap.
        /// </summary>
        private const int PixelFactor = 2;

        /// <summary>
        /// 192 DPI is twice WPF's 96, matching PixelFactor, so the rendered content scales by two
        /// and exactly fills the doubled bitmap.
        /// </summary>
        private const int SaveViewPortDpi = 192;

        private readonly MapViewportCameoViewModel viewModel;


        private readonly ITileProvider tileProvider;



        public MapViewportCameoContent(string displayName,
         Image defaultStatusImage,
         ICameoDisplayable cameoDisplayable,
         IMapProviderFactory mapProviderFactory,
         MapDataProvider mapDataProvider,
         IActionProviderService actionProviderService,
         PreviewServices previewServices)
         : base(displayName,
             defaultStatusImage,
             cameoDisplayable)
        {
            // Map data is looked up for the server of the displayed instance; its provider id and
            // API key select both the tile provider and the search provider.
            var mapData = mapDataProvider.GetData(cameoDisplayable.InstanceId.ServerId);
            tileProvider = mapProviderFactory.CreateTileProvider(mapData.MapProviderId, mapData.MapProviderApiKey);
            viewModel = new MapViewportCameoViewModel(
                tileProvider,
                mapProviderFactory.CreateSearchProvider(mapData.MapProviderId, mapData.MapProviderApiKey),
                mapData,
                actionProviderService,
                previewServices,
                GetMonitorNumber);
            // The starting position comes from the displayable's viewport; SetUpContent applies
            // the same viewport again whenever a host is attached.
            var mapViewport = cameoDisplayable.Extract<IMapViewport>();

            viewModel.SetViewport(mapViewport.Center, mapViewport.CartesianWidth, mapViewport.Altitude, isUserInteracted: true);
        }

        public CameoViewState CameoViewState
        {
            // Serialises centre latitude and longitude, cartesian width and the current level's
            // altitude as JSON in ComplementaryData; returns null while the map core has no
            // viewport state yet.
            get
            {
                var viewportState = viewModel.MapCore.ViewportState;
                if (viewportState == null)
                {
                    return null;
                }

                var geoCoordinate = viewportState.Center.ToGeoCoordinate();
                return new CameoViewState
                {
                    ComplementaryData = JsonConvert.SerializeObject(new MapViewportCameoState
                    {
                        CartesianWidth = viewportState.CartesianWidth,
                        CenterLatitude = geoCoordinate.Latitude,
                        CenterLongitude = geoCoordinate.Longitude,
                        Atitude = viewModel.MapCore.Levels.CurrentLevel.Altitude
                    })
                };
            }
            set
            {
                // A null state or an empty or whitespace payload leaves the current viewport
                // unchanged.
                if (string.IsNullOrWhiteSpace(value?.ComplementaryData))
                {
                    return;
                }

                // Unknown JSON members are ignored and type names are not honoured, so payloads
                // with extra fields still load into the fixed state type.
                var mapViewportCameoState = JsonConvert.DeserializeObject<MapViewportCameoState>(
                    value.ComplementaryData,
                    new JsonSerializerSettings
                    {
                        MissingMemberHandling = MissingMemberHandling.Ignore,
                        TypeNameHandling = TypeNameHandling.None
                    });
                // A NaN width is rejected here so it never reaches SetViewport.
                if (double.IsNaN(mapViewportCameoState.CartesianWidth))
                {
                    return;
                }

                // Restored positions are applied with isUserInteracted false, whereas the
                // constructor and SetUpContent pass true.
                viewModel.SetViewport(
                    new GeoCoordinate(mapViewportCameoState.CenterLatitude, mapViewportCameoState.CenterLongitude),
                    mapViewportCameoState.CartesianWidth,
                    mapViewportCameoState.Atitude,
                    isUserInteracted: false);
            }
        }

        public GeoCoordinate Center => viewModel.MapCore.ViewportState.Center.ToGeoCoordinate();

        public bool IsGeoMapEnabled => viewModel.IsGeoMapEnabled;

        /// <summary>
        /// The current host goes back to the pool before one is taken, so the same host can come
        /// straight back; ReplaceView itself does not bind the DataContext, SetUpContent does.
        /// </summary>
        public override Control ReplaceView(ICameoContent oldContent)
        {
            ClearMapViewportHost();
            Control = GetMapViewportHost();
            return Control;
        }

        public bool TryGetObjectAtPosition(Point location, out InstanceId objectId)
        {
            // Both lookups share one generic helper and differ only in the type argument.
            return this.TryGetObjectAtPosition<ObjectRepository.DataObject>(location, out objectId);
        }

        public bool TryGetDeviceAtPosition(Point location, out InstanceId deviceId)
        {
            return this.TryGetObjectAtPosition<DeviceDataObject>(location, out deviceId);
        }

        private StyleableElementHost GetMapViewportHost()
        {
            // The pool is used as a queue, taking the oldest host first; a new host wraps a fresh
            // MapViewportControl docked to fill the cameo.
            if (mapViewportPool.Count > 0)
            {
                var result = mapViewportPool[0];
                mapViewportPool.RemoveAt(0);
                return result;
            }

            return new StyleableElementHost
            {
                Child = new MapViewportControl(),
                Dock = DockStyle.Fill
            };
        }

        /// <summary>
        /// Hides the host and drops its DataContext so the pooled control no longer refers to this
        /// view model, then pools it; a control of any other type is disposed instead. Control is
        /// null afterwards, so a second call returns at once.
        /// </summary>
        private void ClearMapViewportHost()
        {
            if (Control == null)
            {
                return;
            }

            Control.Visible = false;

            if (Control is StyleableElementHost mapViewportHost)
            {
                if ((mapViewportHost.Child as MapViewportControl) is MapViewportControl mapViewport)
                {
                    mapViewport.DataContext = null;
                }
                mapViewportPool.Add(mapViewportHost);

                var poolCount = mapViewportPool.Count;
                // Warns once at 100 and once at 250, then on every return while the pool holds 500
                // or more.
                if (poolCount == 100 || poolCount == 250 || poolCount >= 500)
                {
                    Logger.WarnFormat("There are {0} MapViewportControl pooled now.", poolCount);
                }
            }
            else
            {
                Control.Dispose();
            }

            Control = null;
        }

        /// <summary>
        /// A different control first sends the current one to the pool, and a null control ends
        /// setup there; the same control skips the swap and is only rebound. Otherwise the host is
        /// shown, marked available and centred again on the displayable's viewport.
        /// </summary>
        protected override void SetUpContent(Control control)
        {
            if (Control != control)
            {
                ClearMapViewportHost();
                Control = control;
                if (control == null)
                {
                    return;
                }
            }

            GetMapViewportControl(this).DataContext = viewModel;
            Control.Visible = true;
            SetAvailable();
            var mapViewport = CameoDisplayable.Extract<IMapViewport>();
            viewModel.SetViewport(mapViewport.Center, mapViewport.CartesianWidth, mapViewport.Altitude, isUserInteracted: true);
        }

        protected override void TearDownContent(ICameoContent newContent)
        {
            // Hotspots are hidden before the host is pooled; the tile provider is disposed only if
            // it implements IDisposable.
            viewModel.MapCore.Clusterizer.MakeAllHotspotsInvisible();
            ClearMapViewportHost();
            (tileProvider as IDisposable)?.Dispose();
        }

        public override bool NeedsClick(Point p)
        {
            // The screen point is converted to client coordinates; any point inside the cameo's
            // client area claims the click.
            return Control.ClientRectangle.Contains(Control.PointToClient(p));
        }

        public override bool NeedsDoubleClick(Point point)
        {
            point = this.Control.PointToClient(point);
            // Double-click is claimed only over a hotspot and selection only away from one, so the
            // two never apply at the same point.
            var hotspot = HotspotHitTest.GetHotspotViewModel(point.X, point.Y, GetMapViewportControl(this));

            return hotspot != null;
        }

        public override bool NeedsFocus(Point p)
        {
            return false;
        }

        public override bool NeedsSelection(Point point)
        {
            point = this.Control.PointToClient(point);
            var hotspot = HotspotHitTest.GetHotspotViewModel(point.X, point.Y, GetMapViewportControl(this));
            return hotspot == null;
        }

        /// <summary>
        /// Returns null unless the control is a StyleableElementHost whose child is the WPF map
        /// control.
        /// </summary>
        private MapViewportControl GetMapViewportControl(MapViewportCameoContent content)
        {
            if (content.Control is StyleableElementHost mapViewportHost)
            {
                if (mapViewportHost.Child is MapViewportControl mapViewport)
                {
                    return mapViewport;
                }
            }

            return null;
        }

        /// <summary>
        /// Null when no map control is attached; otherwise the doubled-resolution render is
        /// converted to a System.Drawing image.
        /// </summary>
        public Image Image()
        {
            var mapControl = GetMapViewportControl(this);
            if (mapControl == null)
            {
                return null;
            }

            return CreateImageFromMap(mapControl).ToSystemDrawingImage();
        }

        public BitmapSource CreateImageFromMap(UserControl control)
        {
            // Actual sizes are doubled and then rounded to whole pixels: a width of 400.3 gives
            // 800.6, which becomes 801.
            var renderTargetBitmap = new RenderTargetBitmap(
                Convert.ToInt32(control.ActualWidth * PixelFactor),
                Convert.ToInt32(control.ActualHeight * PixelFactor),
                SaveViewPortDpi,
                SaveViewPortDpi,
                PixelFormats.Pbgra32);
            renderTargetBitmap.Render(control);
            return renderTargetBitmap;
        }

        public Size Resolution()
        {
            return new Size();
        }

        public string ImageId()
        {
            return string.Empty;
        }

        /// <summary>
        /// Gives the displayable behind the hotspot under a screen point, or null when no hotspot
        /// is hit; HotspotMenuProvider builds its context menu from it.
        /// </summary>
        public object GetHotspotLinkedObject(Point point)
        {
            point = this.Control.PointToClient(point);
            return HotspotHitTest.GetHotspotViewModel(point.X, point.Y, GetMapViewportControl(this))?.Displayable;
        }

        /// <summary>
        /// Handed to the view model as a callback; yields 0 when this content is not found in any
        /// cameo.
        /// </summary>
        private int GetMonitorNumber()
        {
            var cameo = CameoService.FindCameo(this);
            return cameo != null ? CameoService.GetMonitorNr(cameo) : 0;
        }
    }
}
