/*
 * Attaches one shared tree tooltip item to tree node and expansion indicator elements after
 * Infragistics creates their children. It leaves child creation itself untouched.
 */
using Infragistics.Win;
using System.Windows.Forms;

namespace Ixdalin.Vms.Config.TooltipProvider
{
    public class ToolTipItemCreationFilter : IUIElementCreationFilter
    {
        private IToolTipItem toolTipItem;
        private readonly bool isPowerViewerConfiguration;

        public ToolTipItemCreationFilter(bool isPowerViewerConfiguration)
        {
            this.isPowerViewerConfiguration = isPowerViewerConfiguration;
        }

        void IUIElementCreationFilter.AfterCreateChildElements(UIElement parent)
        {
            if(parent is Infragistics.Win.UltraWinTree.TreeNodeUIElement
                || parent is Infragistics.Win.UltraWinTree.ExpansionIndicatorUIElement)
            {
                parent.ToolTipItem = ToolTipItem;
            }
        }

        bool IUIElementCreationFilter.BeforeCreateChildElements(UIElement parent)
        {
            // Returning false lets the default child element creation run.
            return false;
        }

        /// <summary>
        /// Built on first access and cached, so every element shares one instance and the same
        /// configuration flag.
        /// </summary>
        private IToolTipItem ToolTipItem => toolTipItem ?? (toolTipItem = new TreeToolTipItem(isPowerViewerConfiguration));
    }
}
