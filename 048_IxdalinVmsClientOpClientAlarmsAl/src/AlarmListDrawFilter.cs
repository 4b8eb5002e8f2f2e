using System;
using System.Drawing;
using System.Drawing.Imaging;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmList.Impl
{
    /// <summary>
    /// Class extends display of the alarm list identifier columns with icon.
    /// </summary>
    /// <remarks>
    /// Infragistics has some artifacts related to how background is drawn for cell elements. Attempt to set
    /// drawn element background leads to blurry drawings and sometimes it does not work at all. This is because
    /// following code in CellUIElement's paint background method:
    /// <code>
    /// baseColor = this.cell.HasActiveAppearance ? ... : (this.selectedMode ? ... : this.CellAppearance.BackColor);
    /// </code>
    /// Here "this" is CellUIElement and cell the displayed UltraGridCell cell.
    /// As you may notice BackColor (and other appearance attributes) is loaded from CellAppearance field.
    /// This is powered by display layout which is responsible to define layouts for rows and columns:
    /// in this case also the layouts for the cell values. As the cells of the last added identifier column parent 
    /// layout property is null it is not processing the layouts from the UltraWinGrid Display Properties/CellAppearance.
    /// As such there is no way to force this columns to display adhering to their given background and filter
    /// background of the cell.
    /// 
    /// To cope with this Infragistics provides draw filters.
    /// Further more if filter runs in clear or resolve modus together with uses of UltraWinGrid theming mechanism will
    /// enforce the cells because of background fill and border subroutines to have the appearance of style based on
    /// their generic attributes, thus, this filter runs after the element background has been drawn.
    /// </remarks>
    internal class AlarmListDrawFilter : IUIElementDrawFilter
    {
        /// <summary>
        /// Minimum width of icon area to be displayed.
        /// </summary>
        private const int MinIconAreaWidth = 32;

        /// <summary>
        /// Portion of the column width to be used for display of icon area.
        /// </summary>
        private const double IconAreaPercentage = 0.3;

        /// <summary>
        /// Column identifier of the column to be countered with icon.
        /// </summary>
        private readonly string categoryColumnId;

        /// <summary>
        /// Creates new instance of the alarm list draw filter with given column key of the column to be modified.
        /// </summary>
        /// <param name="categoryColumnId">Column identifier of the column to be countered with icon.</param>
        public AlarmListDrawFilter(string categoryColumnId)
        {
            this.categoryColumnId = categoryColumnId;
        }

        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            var cellElement = drawParams.Element as CellUIElement;
            // Only cells of the category column are filtered; all other elements are drawn
            // normally.
            if (cellElement != null && string.Equals(cellElement.Column.Key, categoryColumnId))
            {
                return DrawPhase.AfterDrawElementBackground;
            }

            return DrawPhase.None;
        }

        public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            if (drawPhase != DrawPhase.AfterDrawElementBackground)
            {
                return false;
            }

            var cellElement = drawParams.Element as CellUIElement;
            if (cellElement == null)
            {
                return false;
            }

            var rect = drawParams.ElementDrawingRect;

            // The icon area is 30% of the cell width, but never narrower than 32 pixels. For
            // example, 200 px gives 60 and 80 px gives 32.
            int imageAreaWidth = Math.Max(MinIconAreaWidth, (int)(rect.Width * IconAreaPercentage));

            // fill background of icon area (left part of cell) with blending parent background and cell background colors
            var baseColor = cellElement.Cell.Appearance.BackColor;

            // Only fill with blended colors for none transparent backgrounds...
            if (baseColor.A > 0)
            {
                // Assumes the filter is attached to an UltraGrid; the cast throws for any other
                // control.
                var parentBackColor = ((UltraGrid)drawParams.ControlElement.Control).DisplayLayout.Appearance.BackColor;
                using (var iconBrush = new SolidBrush(Mix(baseColor, parentBackColor)))
                using (var backBrush = new SolidBrush(baseColor))
                {
                    // The icon area gets the blended color and the rest of the cell gets the plain
                    // cell color.
                    drawParams.Graphics.FillRectangle(iconBrush, rect.X, rect.Y, imageAreaWidth, rect.Height);
                    drawParams.Graphics.FillRectangle(backBrush, rect.X + imageAreaWidth, rect.Y, rect.Width - imageAreaWidth, rect.Height);
                }
            }

            // display image in icon area (left part of cell)...
            var image = cellElement.Cell.Appearance.Image as Image;
            if (image != null)
            {
                // Centres the image in the icon area; an image wider than that area gets a
                // negative offset and overhangs its left edge.
                var imageRect = new Rectangle(rect.X + ((imageAreaWidth - image.Width) / 2), rect.Y + (rect.Height - image.Height) / 2, image.Width, image.Height);
                drawParams.DrawImage(image, imageRect, false, new ImageAttributes());
            }

            // Returning true tells the grid this phase has been handled.
            return true;
        }

        /// <summary>
        /// Mixes two colors equally by averaging each of their components.
        /// </summary>
        /// <param name="c1">First color for mixing.</param>
        /// <param name="c2">Second color for mixing.</param>
        /// <returns>The resulting mixed color.</returns>
        private static Color Mix(Color c1, Color c2)
        {
            // Each channel is averaged with integer division; for example, R 255 and 0 gives 127.
            return Color.FromArgb((c1.A + c2.A) / 2, (c1.R + c2.R) / 2, (c1.G + c2.G) / 2, (c1.B + c2.B) / 2);
        }
    }
}
