// Stand-in for WindowsFormsIntegration's ElementHost: the Windows Forms control that hosts a WPF element. It keeps the
// element it is given; Mono has no WPF, so nothing is drawn.
namespace System.Windows.Forms.Integration
{
    public class ElementHost : Control
    {
        public UIElement Child { get; set; }
    }
}
