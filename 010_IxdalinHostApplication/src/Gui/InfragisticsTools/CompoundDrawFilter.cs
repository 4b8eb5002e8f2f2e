/*
 * GetPhasesToFilter unites the phases of all inner filters, so the control calls DrawElement for
 * every phase that at least one of them wants. DrawElement then passes each phase only to the
 * filters that asked for it.
 */
using Infragistics.Win;

namespace Ixdalin.HostApplication.Gui.InfragisticsTools
{
    /// <summary>
    /// Lets several draw filters draw on one control: each draws in the phases it asks for.
    /// </summary>
    public class CompoundDrawFilter : IUIElementDrawFilter
    {
        private readonly IUIElementDrawFilter[] filters;

        public CompoundDrawFilter(params IUIElementDrawFilter[] filters)
        {
            this.filters = filters;
        }

        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            // Zero means no phase. An empty filter list asks for nothing, so DrawElement is never
            // called.
            DrawPhase phases = 0;
            foreach (IUIElementDrawFilter filter in filters)
            {
                phases |= filter.GetPhasesToFilter(ref drawParams);
            }

            return phases;
        }

        public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            bool handled = false;
            foreach (IUIElementDrawFilter filter in filters)
            {
                // Each filter is asked again for the current element, because the phases it wants
                // can differ from one element to the next.
                if ((filter.GetPhasesToFilter(ref drawParams) & drawPhase) != 0)
                {
                    // Using |= still calls the later filters after one has handled the phase. The
                    // element counts as handled if any of them returned true.
                    handled |= filter.DrawElement(drawPhase, ref drawParams);
                }
            }

            return handled;
        }
    }
}
