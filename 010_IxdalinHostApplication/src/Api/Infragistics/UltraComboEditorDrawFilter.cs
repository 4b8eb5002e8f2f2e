using Ixdalin.HostApplication.Gui;

using Infragistics.Win;
using Infragistics.Win.UltraWinScrollBar;

using System.Linq;

namespace Ixdalin.HostApplication.Api.Infragistics
{
    /// <summary>
    /// An <see cref="IUIElementDrawFilter"/> that is used to manipulate the
    /// appearance of an <see cref="UltraComboEditor"/> during drop down list drawing.
    /// </summary>
    internal partial class UltraComboEditorDrawFilter : IUIElementDrawFilter
    {
        /// <summary>
        /// Maps color keys to the colors referenced in the Host Application
        /// <see cref="Appearance"/>.
        /// </summary>
        private readonly Api.Appearance appearance;

        
        /// <summary>
        /// Creates a new <see cref="UltraComboEditorDrawFilter"/>.
        /// </summary>
        public UltraComboEditorDrawFilter(Api.Appearance appearance)
        {
            // Every colour used during drop down drawing comes from this appearance.
            this.appearance = appearance;
        }


        /// <summary>
        /// Inherited from <see cref="IUIElementDrawFilter"/>.
        /// </summary>
        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            // We're only interested in scroll bar elements.
            if (drawParams.Element is ScrollArrowUIElement ||
                drawParams.Element is ScrollTrackUIElement ||
                drawParams.Element is ScrollThumbUIElement)
            {
                // Manipulate the appearance before drawing those elements.
                return DrawPhase.BeforeDrawBackColor;
            }

            // Manipulate the appearance of list items before drawing their background.
            if (drawParams.Element is ValueListItemUIElement)
            {
                // List items are only recoloured before their background is painted. Text and
                // borders keep their default drawing.
                return DrawPhase.BeforeDrawBackColor;
            }

            // Manipulate the colors of the currently displayed list item.
            if (drawParams.Element is EditorWithTextDisplayTextUIElement)
            {
                // Three phases are requested, so DrawElement is called up to three times per paint
                // for this element and must tell the phases apart by drawPhase.
                return DrawPhase.BeforeDrawElement | DrawPhase.BeforeDrawBackColor | DrawPhase.AfterDrawElement;
            }

            // We know nothing about this element.
            return DrawPhase.None;
        }
    }
}
