using System.Drawing;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;

namespace Ixdalin.HostApplication.Gui.InfragisticsTools
{
    /// <summary>
    /// Gives the node elements of a tree a tool tip in the appearance's tool tip colours: a node whose text does not
    /// fit into the tree shows its whole text.
    /// </summary>
    public class StyledToolTipCreationFilter : IUIElementCreationFilter
    {
        private readonly IToolTipItem nodeToolTipItem;

        public StyledToolTipCreationFilter(Api.Appearance appearance)
        {
            nodeToolTipItem = new StyledToolTipItem(appearance, new NodeTextToolTipItem());
        }

        public bool BeforeCreateChildElements(UIElement parent)
        {
            return false;
        }

        public void AfterCreateChildElements(UIElement parent)
        {
            // A tool tip item set by the tree itself or by another filter is kept.
            if (parent is TreeNodeUIElement && parent.ToolTipItem == null)
            {
                parent.ToolTipItem = nodeToolTipItem;
            }
        }

        /// <summary>
        /// The node's whole text, for a node element reaching past the tree's visible area; otherwise the default.
        /// </summary>
        private class NodeTextToolTipItem : IToolTipItem
        {
            public ToolTipInfo GetToolTipInfo(Point mousePosition, UIElement element, UIElement previousToolTipElement, ToolTipInfo toolTipInfoDefault)
            {
                UltraTreeNode node = element.GetContext(typeof(UltraTreeNode)) as UltraTreeNode;
                if (node == null || element.Control == null || element.Control.ClientRectangle.Contains(element.Rect))
                {
                    return toolTipInfoDefault;
                }
                return new ToolTipInfo(mousePosition) { ToolTipText = node.Text };
            }
        }
    }
}
