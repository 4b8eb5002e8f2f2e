// Stand-in for WPF's PresentationCore (Mono has no WPF): the visual base types and the visibility of an element.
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
