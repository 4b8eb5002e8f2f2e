/*
 * Builds one server's MapData from the object broker's extents. Each camera geo record whose
 * device is displayable becomes a HotspotViewModel, each sub-map record becomes a SubMapViewModel,
 * and the first map configuration supplies the provider id and key. The viewport bounds come from
 * ViewportBoundsCalculator, which is told whether a provider is set and is given the sub-maps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;
using ObjectRepository;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Maps;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf
{
    /// <summary>
    /// Reads a server's map from its configuration: the cameras placed on it (their geo information), its floor plans
    /// and its map provider with the provider's key.
    /// </summary>
    public class MapDataProvider
    {
        private readonly IObjectBroker objectBroker;
        private readonly ICameoDisplayableProxyFactory cameoDisplayableProxyFactory;

        public MapDataProvider(IObjectBroker objectBroker, ICameoDisplayableProxyFactory cameoDisplayableProxyFactory)
        {
            this.objectBroker = objectBroker;
            this.cameoDisplayableProxyFactory = cameoDisplayableProxyFactory;
        }

        public MapData GetData(Guid serverId)
        {
            // Records whose device is not an IDisplayable are dropped and never get a hotspot.
            var hotspots = Extent<GeoInformationCameraDataObject>(serverId)
                .Where(g => g.Device is IDisplayable)
                .Select(g => new HotspotViewModel(
                    cameoDisplayableProxyFactory.CreateCameoDisplayable((IDisplayable)g.Device),
                    new GeoLocation(g.Latitude, g.Longitude), g.Altitude, g.Azimuth, g.ViewAngle, g.ViewLength))
                .ToList();
            var subMaps = Extent<SubMapDataObject>(serverId)
                .Select(s => new SubMapViewModel(new GeoLocation(s.Latitude, s.Longitude), s.WidthInMeters, s.HeightInMeters, s.Azimuth, s.Altitude, s.Resource?.Data))
                .ToList();
            // Only the first configuration counts; when there is none, the provider id and key
            // stay null.
            var configuration = Extent<MapConfigurationDataObject>(serverId).FirstOrDefault();
            var mapProviderId = configuration?.MapProviderId;
            // An empty or missing provider id counts as no geo map for the bounds calculation.
            return new MapData(hotspots, subMaps, ViewportBoundsCalculator.CalculateBounds(!string.IsNullOrEmpty(mapProviderId), subMaps),
                mapProviderId, configuration?.MapProviderApiKey);
        }

        private IEnumerable<T> Extent<T>(Guid serverId)
        {
            // A null extent reads as empty, and OfType drops items of other types as well as null
            // items.
            return ((IEnumerable)objectBroker.GetExtent(serverId, typeof(T)) ?? new object[0]).OfType<T>();
        }
    }
}
