/*
 * After an element's child elements are built, moves its first node check box up one pixel and
 * sets its size to 16 x 16.
 */
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using System.Linq;

namespace Ixdalin.HostApplication.Api.Infragistics
{
    /// <summary>
    /// An <see cref="IUIElementCreationFilter"/> that altered the position of check boxes.
    /// </summary>
    internal class UltraTreeCreationFilter : IUIElementCreationFilter
    {
        public bool BeforeCreateChildElements(UIElement parent)
        {
            return false;
        }

        public void AfterCreateChildElements(UIElement parent)
        {
            // move Checkboxes up
            var checkBox = parent.ChildElements.OfType<NodeCheckBoxUIElement>().FirstOrDefault();
            if (checkBox != null)
            {
                // For example, a check box at (4, 10) of any size becomes (4, 9, 16, 16).
                checkBox.Rect = new System.Drawing.Rectangle(checkBox.Rect.X, checkBox.Rect.Y - 1, 16, 16);
            }
        }
    }
}
