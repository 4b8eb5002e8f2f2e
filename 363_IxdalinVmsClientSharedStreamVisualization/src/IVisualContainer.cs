namespace Ixdalin.Vms.Client.Shared.StreamVisualization
{
    using System.Drawing;

    /// <summary>
    /// A control that shows a visual content (a pane, a content display): converts screen points into its own.
    /// </summary>
    public interface IVisualContainer
    {
        /// <summary>Converts a point in screen coordinates into the container's coordinates.</summary>
        Point GetPointToClient(Point point);
    }
}
