/*
 * Holds bindable observable properties for a tracking hotspot: its type, a cameo identifier and a
 * z-order value.
 */
using Ixdalin.Frontend.Framework.Wpf;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf
{
    public class TrackingHotspotDataViewModel
    {
        public ObservableProperty<TrackingHotspotType> Type { get; } = new ObservableProperty<TrackingHotspotType>();

        public ObservableProperty<string> CameoIdentifier { get; } = new ObservableProperty<string>();

        public ObservableProperty<int> ZIndex { get; } = new ObservableProperty<int>();
    }
}
