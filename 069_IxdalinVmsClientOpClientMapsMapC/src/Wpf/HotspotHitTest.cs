/*
 * Hit-tests a WPF visual at a pixel point and returns the hotspot view model bound to the element
 * hit, or null when nothing is hit or the element hit is not a FrameworkElement whose DataContext
 * is a HotspotViewModel.
 */
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using System.Windows;
using System.Windows.Media;

namespace Ixdalin.Vms.Client.OpClient.Maps.MapCameoContent.Wpf
{
    public static class HotspotHitTest
    {
        internal static HotspotViewModel GetHotspotViewModel(int x, int y, Visual control)
        {
            var point = new Point(x, y);
            var result = VisualTreeHelper.HitTest(control, point);
            var visualHit = result?.VisualHit;
            var hitElement = visualHit as FrameworkElement;
            var hotspotViewModel = hitElement?.DataContext as HotspotViewModel;
            return hotspotViewModel;
        }
    }
}
