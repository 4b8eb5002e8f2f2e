using System.Drawing;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
using Ixdalin.Vms.Client.OpClient.Infrastructure.ContextMenu;

namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContentContainer
{
    /// <summary>What a context menu was asked for: the content of the pane or content display clicked.</summary>
    public static class ContextMenuHelper
    {
        /// <summary>
        /// The content under a right click, the pane holding it (null for a content display) and the click's point in
        /// the content's coordinates; false where the click was on neither or on an empty one.
        /// </summary>
        public static bool TryExtractCameoContent(IContext context, out ICameoContent cameoContent, out ICameo cameo, out Point point)
        {
            cameoContent = null;
            cameo = context?.Control as ICameo;
            point = Point.Empty;

            if (cameo != null)
            {
                cameoContent = cameo.Content;
                point = cameo.GetPointToClient(context.Point);
            }
            else if (context?.Control is ContentDisplay contentDisplay)
            {
                cameoContent = contentDisplay.CameoContent;
                point = contentDisplay.GetPointToClient(context.Point);
            }

            return cameoContent != null;
        }
    }
}
