using Ixdalin.HostApplication.Gui;

using Infragistics.Win;
using Infragistics.Win.UltraWinSchedule.MonthViewMulti;


namespace Ixdalin.HostApplication.Api
{
    /// <summary>
    /// An <see cref="IUIElementDrawFilter"/> that is used to manipulate the
    /// appearance of a drop down button in an <see cref="UltraCalendarCombo"/>.
    /// </summary>
    internal class UltraCalendarComboFilter : IUIElementDrawFilter
    {
        /// <summary>
        /// Maps color keys to the colors referenced in the Host Application
        /// <see cref="Appearance"/>.
        /// </summary>
        private readonly Api.Appearance appearance;


        /// <summary>
        /// Creates a new <see cref="UltraCalendarComboFilter"/>.
        /// </summary>
        public UltraCalendarComboFilter(Api.Appearance appearance)
        {
            // The appearance is held, not copied, so colours looked up later in DrawElement follow
            // the current theme without rebuilding the filter.
            this.appearance = appearance;
        }


        /// <summary>
        /// Inherited from <see cref="IUIElementDrawFilter"/>.
        /// </summary>
        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            // Only the calendar drop down button is filtered. Every other element reports
            // DrawPhase.None, so DrawElement is never called for it.
            if (drawParams.Element is CalendarDropDownButtonUIElement)
            {
                // BeforeDrawElement is early enough for the colours set in DrawElement to reach
                // the whole default rendering of the button.
                return DrawPhase.BeforeDrawElement;
            }

            return DrawPhase.None;
        }


        /// <summary>
        /// Inherited from <see cref="IUIElementDrawFilter"/>.
        /// </summary>
        public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            // The type check is repeated because this is the only element whose colours are
            // replaced here.
            if (drawParams.Element is CalendarDropDownButtonUIElement)
            {
                // These five keys are plain string literals with no UIColors constant, so renaming
                // a key in the appearance data silently breaks this lookup.
                drawParams.AppearanceData.BackColor            = appearance["CalendarDropDownButtonBackground"];
                drawParams.AppearanceData.ForeColor            = appearance["CalendarDropDownButtonForeground"];
                drawParams.AppearanceData.BackColorDisabled    = appearance["CalendarDropDownButtonBackgroundDisabled"];
                drawParams.AppearanceData.ForeColorDisabled    = appearance["CalendarDropDownButtonForegroundDisabled"];
                drawParams.AppearanceData.BorderColor          = appearance["CalendarDropDownButtonBorder"];

                // Returning false lets the control carry on with its own drawing, now using the
                // colours set above.
                return false;
            }

            return true;
        }
    }
}
