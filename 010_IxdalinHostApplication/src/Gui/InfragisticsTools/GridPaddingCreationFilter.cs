using System.Drawing;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace Ixdalin.HostApplication.Gui.InfragisticsTools
{
    /// <summary>
    /// Moves the text of grid cells away from the cell's left and right edges by a given number of pixels.
    /// </summary>
    public class GridPaddingCreationFilter : IUIElementCreationFilter
    {
        private readonly int padding;

        public GridPaddingCreationFilter(int padding)
        {
            this.padding = padding;
        }

        public bool BeforeCreateChildElements(UIElement parent)
        {
            return false;
        }

        public void AfterCreateChildElements(UIElement parent)
        {
            if (!(parent is CellUIElement))
            {
                return;
            }
            foreach (UIElement child in parent.ChildElements)
            {
                // Only the text is padded; check boxes, images and buttons in the cell keep their place.
                if (child is EditorWithTextDisplayTextUIElement && child.Rect.Width > 2 * padding)
                {
                    Rectangle rect = child.Rect;
                    child.Rect = new Rectangle(rect.X + padding, rect.Y, rect.Width - 2 * padding, rect.Height);
                }
            }
        }
    }
}
