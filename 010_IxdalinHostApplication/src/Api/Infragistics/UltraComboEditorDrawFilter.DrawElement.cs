using Infragistics.Win;
using Infragistics.Win.UltraWinScrollBar;

namespace Ixdalin.HostApplication.Api.Infragistics
{
    /// <summary>
    /// The drawing half of <see cref="UltraComboEditorDrawFilter"/>: the elements chosen in GetPhasesToFilter get the
    /// combo box and scroll bar colours of the appearance.
    /// </summary>
    internal partial class UltraComboEditorDrawFilter
    {
        /// <summary>
        /// Inherited from <see cref="IUIElementDrawFilter"/>.
        /// </summary>
        public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            AppearanceData data = drawParams.AppearanceData;

            if (drawParams.Element is ScrollArrowUIElement)
            {
                data.BackColor = appearance["ScrollBarButtonBackground"];
                data.ForeColor = appearance["ScrollBarButtonForeground"];
            }
            else if (drawParams.Element is ScrollTrackUIElement)
            {
                data.BackColor = appearance["ScrollBarTrack"];
            }
            else if (drawParams.Element is ScrollThumbUIElement)
            {
                data.BackColor = appearance["ScrollBarThumb"];
            }
            else if (drawParams.Element is ValueListItemUIElement)
            {
                data.BackColor = appearance["ComboBoxListBackground"];
                data.ForeColor = appearance["ComboBoxListForeground"];
            }
            else if (drawParams.Element is EditorWithTextDisplayTextUIElement && drawPhase != DrawPhase.AfterDrawElement)
            {
                bool enabled = drawParams.Element.Enabled;
                data.BackColor = appearance[enabled ? "ComboBoxBackground" : "ComboBoxDisabledBackground"];
                data.ForeColor = appearance[enabled ? "ComboBoxForeground" : "ComboBoxDisabledForeground"];
            }
            else
            {
                return false;
            }

            drawParams.AppearanceData = data;

            // Only the colours are changed; the element is still drawn the default way.
            return false;
        }
    }
}
