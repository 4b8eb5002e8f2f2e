// Stand-in for the Infragistics control suite: the kinds of elements that draw and creation filters test for.
// The stand-in controls paint through Windows Forms, so only the tree's tool tip path builds such elements
// (a node element and, for a node with an image, its image element).
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public class ImageUIElement : UIElement
    {
        public ImageUIElement(UIElement parent, object image) : base(parent, parent?.Context, parent?.Rect ?? Rectangle.Empty, parent?.Control)
        {
            Image = image is ImageUIElement other ? other.Image : image;
        }

        public object Image { get; set; }
    }

    public class CheckBoxUIElement : UIElement
    {
        public CheckBoxUIElement(UIElement parent) : base(parent, parent?.Context, Rectangle.Empty, parent?.Control) { }

        public bool IsMouseOver { get; set; }
        public bool IsPressed { get; set; }
        public CheckState CheckState { get; set; }
    }

    public class ScrollbarIntersectionUIElement : UIElement
    {
        public ScrollbarIntersectionUIElement(UIElement parent) : base(parent, null, Rectangle.Empty, parent?.Control) { }
    }

    public class ValueListItemUIElement : UIElement
    {
        public ValueListItemUIElement(UIElement parent, ValueListItem item) : base(parent, item, Rectangle.Empty, parent?.Control) { }
    }

    public class EditorWithTextDisplayTextUIElement : UIElement
    {
        public EditorWithTextDisplayTextUIElement(UIElement parent) : base(parent, null, Rectangle.Empty, parent?.Control) { }
    }
}

namespace Infragistics.Win.UltraWinScrollBar
{
    public class ScrollArrowUIElement : UIElement
    {
        public ScrollArrowUIElement(UIElement parent) : base(parent, null, Rectangle.Empty, parent?.Control) { }
    }

    public class ScrollTrackUIElement : UIElement
    {
        public ScrollTrackUIElement(UIElement parent) : base(parent, null, Rectangle.Empty, parent?.Control) { }
    }

    public class ScrollThumbUIElement : UIElement
    {
        public ScrollThumbUIElement(UIElement parent) : base(parent, null, Rectangle.Empty, parent?.Control) { }
    }
}

namespace Infragistics.Win.UltraWinTree
{
    public class NodeCheckBoxUIElement : CheckBoxUIElement
    {
        public NodeCheckBoxUIElement(UIElement parent) : base(parent) { }
    }
}
