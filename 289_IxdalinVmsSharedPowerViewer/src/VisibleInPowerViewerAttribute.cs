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
    }
}
