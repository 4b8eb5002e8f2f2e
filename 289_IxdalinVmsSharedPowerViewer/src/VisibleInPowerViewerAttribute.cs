using System;

namespace Ixdalin.Vms.Shared.PowerViewer
{
    /// <summary>
    /// Says whether a page, tree node, option or menu handler is offered in a viewer-only (PowerViewer)
    /// configuration.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = false)]
    public sealed class VisibleInPowerViewerAttribute : Attribute
    {
        public VisibleInPowerViewerAttribute(bool isVisible)
        {
            IsVisible = isVisible;
        }

        public bool IsVisible { get; }
    /// Marks a device tree node type as shown or hidden in a PowerViewer (small system) configuration.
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
