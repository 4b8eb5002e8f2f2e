// Stand-in for WindowsFormsIntegration's ElementHost (Mono has no WPF): a Windows Forms control holding a WPF element,
// which it cannot render.
namespace System.Windows.Forms.Integration
{
    public class ElementHost : Control
    {
        /// <summary>The hosted WPF element.</summary>
        public UIElement Child { get; set; }
    }
}
