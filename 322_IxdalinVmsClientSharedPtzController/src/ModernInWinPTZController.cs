using Ixdalin.Vms.Client.Shared.StreamVisualization;

namespace Ixdalin.Vms.Client.Shared.PtzController
{
    /// <summary>
    /// The in-window PTZ control (dragging in the picture moves the dome) of the content that is shown: it follows the
    /// shown container; the control gestures themselves belong to the picture, which the stand-in decoder does not draw.
    /// </summary>
    public class ModernInWinPTZController
    {
        public VisualContainer Container { get; private set; }

        /// <summary>The shown content changed: the new container (null when none is shown) and the content shown before.</summary>
        public void ContentChanged(VisualContainer newContainer, VisualContent oldContent)
        {
            Container = newContainer;
        }
    }
}
