using Ixdalin.Utilities;

namespace Ixdalin.Vms.Client.Shared.StreamVisualization
{
    /// <summary>
    /// A displayable shown in an image pane, known by its instance id (the cameo contents log it).
    /// </summary>
    public interface IVisualDisplayable
    {
        InstanceId InstanceId { get; }
    }
}
