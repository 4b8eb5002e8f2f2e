using Infragistics.Win;

namespace Ixdalin.HostApplication.Gui.InfragisticsTools
{
    /// <summary>
    /// Gives the corner between a panel's two scroll bars the appearance's scroll bar intersection colour.
    /// </summary>
    public class UltraPanelDrawFilter : IUIElementDrawFilter
    {
        private readonly Api.Appearance appearance;

        public UltraPanelDrawFilter(Api.Appearance appearance)
        {
            this.appearance = appearance;
        }

        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            return drawParams.Element is ScrollbarIntersectionUIElement ? DrawPhase.BeforeDrawBackColor : DrawPhase.None;
        }

        public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            if (drawPhase == DrawPhase.BeforeDrawBackColor && drawParams.Element is ScrollbarIntersectionUIElement)
            {
                drawParams.AppearanceData.BackColor = appearance["ScrollBarIntersection"];
            }

            // The element is still drawn the default way.
            return false;
        }
    }
}
