// Stand-in for WPF's PresentationCore (Mono has no WPF): the visual base types, the visibility of an element and the
// right mouse button's handler that 331's timeline view overrides; the render transform and hit test flag of an element
// (164's map layers). Nothing is laid out or drawn.
namespace System.Windows
{
    public enum Visibility : byte
    {
        Visible,
        Hidden,
        Collapsed,
    }

    public class UIElement : Media.Visual
    {
        public Visibility Visibility { get; set; }

        public bool IsHitTestVisible { get; set; } = true;

        public Media.Transform RenderTransform { get; set; }

        protected virtual void OnMouseRightButtonUp(Input.MouseButtonEventArgs e)
        {
        }
    }
}

namespace System.Windows.Media
{
    public abstract class Visual : DependencyObject
    {
    }
}

namespace System.Windows.Input
{
    /// <summary>A mouse button's event (no stand-in raises one).</summary>
    public class MouseButtonEventArgs : EventArgs
    {
    }

    /// <summary>Tells the commands' users to ask again whether the commands can execute.</summary>
    public static class CommandManager
    {
        public static event EventHandler RequerySuggested;

        public static void InvalidateRequerySuggested()
        {
            RequerySuggested?.Invoke(null, EventArgs.Empty);
        }
    }
}
