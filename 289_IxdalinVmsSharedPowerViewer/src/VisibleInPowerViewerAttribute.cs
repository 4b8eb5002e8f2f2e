using System;

namespace Ixdalin.Vms.Shared.PowerViewer
{
    /// <summary>
    /// Says whether a configuration page or tree node is shown when the configuration is a viewer-only
    /// (PowerViewer) one.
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
