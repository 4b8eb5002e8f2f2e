using System;
using ObjectRepository;
using ObjectRepository.Packages;

namespace Ixdalin.Vms.Shared.PowerViewer
{
    /// <summary>
    /// Reads <see cref="VisibleInPowerViewerAttribute"/> from the method a handler calls.
    /// </summary>
    public static class VisibleInPowerViewerAttributeReader
    {
        /// <summary>
        /// Outside a viewer-only configuration every handler is active; in one, a handler is active unless its method
        /// is marked invisible.
        /// </summary>
        public static bool ShouldBeActive(Delegate handler, IObjectBroker broker)
        {
            if (!PowerViewerInformationProvider.IsPowerViewerConfiguration(broker))
            {
                return true;
            }

            var attribute = (VisibleInPowerViewerAttribute)Attribute.GetCustomAttribute(
                handler.Method, typeof(VisibleInPowerViewerAttribute));
            return attribute == null || attribute.IsVisible;
        }
    }
}
