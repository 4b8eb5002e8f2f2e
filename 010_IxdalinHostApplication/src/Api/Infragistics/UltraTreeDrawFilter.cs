using System.Drawing;
using System.Drawing.Imaging;

using Ixdalin.HostApplication.Gui;

using Infragistics.Win;
using Infragistics.Win.UltraWinTree;

namespace Ixdalin.HostApplication.Api.Infragistics
{
    /// <summary>
    /// An <see cref="IUIElementDrawFilter"/> that is used to manipulate the
    /// appearance of an <see cref="UltraTree"/> during tree node drawing.
    /// </summary>
    internal class UltraTreeDrawFilter : IUIElementDrawFilter
    {
        /// <summary>
        /// Maps color keys to the colors referenced in the Host Application
        /// <see cref="Appearance"/>.
        /// </summary>
        private readonly Api.Appearance appearance;


        /// <summary>
        /// Creates a new <see cref="UltraTreeDrawFilter"/>.
        /// </summary>
        public UltraTreeDrawFilter(Api.Appearance appearance)
        {
            // The appearance is kept by reference, so a theme change shows on the next repaint.
            this.appearance = appearance;
        }


        /// <summary>
        /// Inherited from <see cref="IUIElementDrawFilter"/>.
        /// </summary>
        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            // Change the colors before the scroll bar intersections are drawn.
            if (drawParams.Element is ScrollbarIntersectionUIElement)
            {
                // Only the background colour of the corner between the two scroll bars is
                // replaced. The rest of its drawing is left as it is.
                return DrawPhase.BeforeDrawBackColor;
            }

            // Provide custom checkbox drawing.
            if (drawParams.Element is CheckBoxUIElement)
            {
                // Check boxes are taken over completely in the BeforeDrawElement phase and drawn
                // from a glyph sheet.
                return DrawPhase.BeforeDrawElement;
            }

            // We know nothing about this element or action.
            return DrawPhase.AfterDrawElement;
        }


        /// <summary>
        /// Inherited from <see cref="IUIElementDrawFilter"/>.
        /// </summary>
        public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            // This key matches UIColors.ScrollBarIntersection, so changing that constant's value
            // would break this lookup.
            if (drawPhase == DrawPhase.BeforeDrawBackColor && drawParams.Element is ScrollbarIntersectionUIElement)
            {
                drawParams.AppearanceData.BackColor = appearance["ScrollBarIntersection"];

                // Returning false keeps the default background painting, now in the themed colour.
                return false;
            }

            // Draws the check box while considering the current appearance theme.
            if (drawPhase == DrawPhase.BeforeDrawElement && drawParams.Element is CheckBoxUIElement)
            {
                // This cast cannot fail, because the type was checked in the condition above.
                var checkboxElement = drawParams.Element as CheckBoxUIElement;

                // Calculate the position (x-coordinate) of the checkbox image.
                int x = 0;
                // The glyph sheet has 16 pixel columns. Disabled uses column 0, normal 16, hover
                // 32, pressed 48 and hover plus pressed 64.
                if (checkboxElement.Enabled)
                {
                    // For example, an enabled box that is hovered and pressed gets x = 32 + 32 =
                    // 64.
                    x = (checkboxElement.IsMouseOver) ? 32 : 16;
                    x += (checkboxElement.IsPressed) ? 32 : 0;
                }

                // Calculate the position (y-coordinate) of the checkbox image.
                int y = (int)checkboxElement.CheckState * 16;

                // Determine the source rectangle for drawing the image.
                Rectangle sourceRect = new Rectangle(x, y, 16, 16);

                // Determine the target rectangle where the image shall appear; tree node
                // check boxes are moved up to be centered on the image.
                var targetRect = drawParams.ElementDrawingRect;
                if (drawParams.Element is NodeCheckBoxUIElement)
                {
                    // With integer division, a 13 pixel rectangle gives an offset of 1 + 3 / 2 = 2
                    // pixels up. A 16 pixel rectangle gives 1.
                    int offset = 1 + (16 - targetRect.Height) / 2;
                    // The target is forced to the 16 by 16 source size, so the glyph is never
                    // scaled.
                    targetRect = new Rectangle(targetRect.Left, targetRect.Top - offset, sourceRect.Width, sourceRect.Height);
                }

                // The source rectangle picks one state cell, with the row set by CheckState:
                // unchecked at 0, checked at 16 and indeterminate at 32.
                drawParams.DrawImage(Gui.Resources.CheckBoxGlyphInfo, targetRect, sourceRect, null);

                // Returning true suppresses the default check box drawing, so only the themed
                // glyph appears.
                return true;
            }

            // Phases and elements not handled above keep their default drawing.
            return false;
        }
    }
}
