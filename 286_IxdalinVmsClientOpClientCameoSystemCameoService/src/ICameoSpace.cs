namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService
{
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>A window (image window of a monitor) holding image panes.</summary>
    public interface ICameoSpace : ICameoIndex
    {
        IEnumerable<ICameo> Cameos { get; }

        /// <summary>The panes show their bars (title and tools).</summary>
        bool ShowBars { get; set; }

        /// <summary>The pane at a point in screen coordinates (as a drag's events over the space give it), or null.</summary>
        ICameo GetCameoAtPoint(Point point);
    }

    /// <summary>A space showing live panes.</summary>
    public interface ILiveCameoSpace : ICameoSpace
    {
    }

    /// <summary>A space showing playback panes.</summary>
    public interface IPlaybackCameoSpace : ICameoSpace
    {
    }

    /// <summary>The space of the tracking view (map with the cameras around a tracked object).</summary>
    public interface ITrackingCameoSpace : ICameoSpace
    {
    }

    /// <summary>A space whose pane layout the operator changes (granularity: panes per row).</summary>
    public interface IFlexibleCameoSpace : ICameoSpace
    {
        int MinIndex { get; }

        int MaxIndex { get; }

        int GranularityLevel { get; set; }

        /// <summary>The pane at a zero-based index (MinIndex..MaxIndex), or null.</summary>
        ICameo GetCameo(int index);
    }
}
