namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent
{
    using System;
    using System.Windows.Forms;

    using Ixdalin.Utilities;
    using Ixdalin.Vms.Shared.Maps;

    /// <summary>
    /// A map shown in a pane or a content display: its hotspots, its zoom and the overview window that shows where
    /// its visible part lies.
    /// </summary>
    public interface IMapCameoContent : ICameoContent, ICameoContentContainingObjects
    {
        event MouseEventHandler MouseDown;

        /// <summary>The control the map draws its overview into (null: none).</summary>
        Control PreviewWindow { get; set; }

        IHotspotController HotspotController { get; }

        IMapZoom MapZoom { get; }

        /// <summary>The hotspot of the map that stands for an object, or <see cref="InstanceId.Empty"/>.</summary>
        InstanceId FindHotspot(Guid objectId);
    }
}
