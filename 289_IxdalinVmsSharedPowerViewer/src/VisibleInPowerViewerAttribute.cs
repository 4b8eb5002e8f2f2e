using System;

namespace Ixdalin.Vms.Shared.PowerViewer
{
    /// <summary>
    /// Marks a device tree node type as shown or hidden in a PowerViewer (small system) configuration.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class VisibleInPowerViewerAttribute : Attribute
    {
        public VisibleInPowerViewerAttribute(bool visible)
        {
            Visible = visible;
        }

        public bool Visible { get; }
    }
}
