/*
 * Wraps another tool tip item. GetToolTipInfo takes the info from it, or the default info when
 * there is no inner item, then overwrites three of its colours from the appearance's tool tip
 * entries.
 */
using System.Drawing;
using Infragistics.Win;

namespace Ixdalin.HostApplication.Gui.InfragisticsTools
{
    /// <summary>
    /// A tool tip item that gives the tool tip of another item (or the default one) the appearance's tool tip colours.
    /// </summary>
    internal class StyledToolTipItem : IToolTipItem
    {
        private readonly Api.Appearance appearance;
        private readonly IToolTipItem inner;

        public StyledToolTipItem(Api.Appearance appearance, IToolTipItem inner)
        {
            this.appearance = appearance;
            this.inner = inner;
        }

        public IToolTipItem Inner
        {
            get { return inner; }
        }

        public ToolTipInfo GetToolTipInfo(Point mousePosition, UIElement element, UIElement previousToolTipElement, ToolTipInfo toolTipInfoDefault)
        {
            // Without an inner item, the default info object is used, so the caller's object has
            // its colours changed in place.
            ToolTipInfo info = inner != null
                ? inner.GetToolTipInfo(mousePosition, element, previousToolTipElement, toolTipInfoDefault)
                : toolTipInfoDefault;
            // A null info means no tool tip and is returned untouched.
            if (info != null)
            {
                info.BackColor = appearance["ToolTipBackground"];
                info.ForeColor = appearance["ToolTipForeground"];
                info.BorderColor = appearance["ToolTipBorder"];
            }
            return info;
        }
    }
}
