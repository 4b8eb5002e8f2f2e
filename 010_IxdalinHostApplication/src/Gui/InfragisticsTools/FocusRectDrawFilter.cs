using Infragistics.Win;

namespace Ixdalin.HostApplication.Gui.InfragisticsTools
{
    /// <summary>
    /// Keeps a control from drawing the dotted focus rectangle around its focused element.
    /// </summary>
    public class FocusRectDrawFilter : IUIElementDrawFilter
    {
        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            return DrawPhase.BeforeDrawFocus;
        }

        public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            // True: the focus rectangle counts as drawn, so the control leaves it out.
            return drawPhase == DrawPhase.BeforeDrawFocus;
        }
    }
}
