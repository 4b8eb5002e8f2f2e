namespace Ixdalin.Vms.Client.OpClient.Ptz.DigitalZoomService
{
    using System;

    /// <summary>
    /// Digital zoom on the picture of one pane: zoom steps in and out, scrolling, and the visible part of the
    /// picture in permille of its size.
    /// </summary>
    public interface IDigitalZoom
    {
        event EventHandler<EventArgs> OnZoomChanged;

        int ZoomStep { get; set; }

        void IncreaseDigitalZoom();

        void DecreaseDigitalZoom();

        void ResetDigitalZoom();

        void Scroll(int dX, int dY);

        void SetVisibleRectPermille(ushort XPmille, ushort YPmille, ushort WPmille, ushort HPmille);

        void GetVisibleRectPermille(out ushort XPmille, out ushort YPmille, out ushort WPmille, out ushort HPmille);
    }

    /// <summary>Creates the digital zoom for a pane's target (its rendering control).</summary>
    public interface IDigitalZoomFactory
    {
        IDigitalZoom Create(object targetControl);
    }

    /// <summary>A pane content that has a digital zoom (null until the content is set up).</summary>
    public interface IDigitalZoomProvider
    {
        IDigitalZoom DigitalZoom { get; }
    }
}
