namespace Ixdalin.Vms.Client.Shared.StreamVisualization
{
    using System.Windows.Forms;

    /// <summary>A content that shows itself in a control of its own (a pane's video, a monitor group).</summary>
    public interface IVisualContent
    {
        Control Control { get; }
    }
}
