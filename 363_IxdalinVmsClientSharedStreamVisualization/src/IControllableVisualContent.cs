namespace Ixdalin.Vms.Client.Shared.StreamVisualization
{
    using System.Windows.Forms;

    /// <summary>
    /// A visual content (a pane showing a stream) whose mouse input can be followed, e.g. to steer a camera or
    /// the digital zoom.
    /// </summary>
    public interface IControllableVisualContent
    {
        event MouseEventHandler MouseDown;

        event MouseEventHandler MouseUp;

        event MouseEventHandler MouseMove;

        event MouseEventHandler MouseWheel;
    }
}
