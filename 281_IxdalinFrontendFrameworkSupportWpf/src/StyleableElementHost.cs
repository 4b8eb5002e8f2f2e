using System.Windows.Forms.Integration;

namespace Ixdalin.Frontend.Framework.Support.Wpf
{
    /// <summary>
    /// Hosts a WPF element in a Windows Forms control.
    /// </summary>
    public class StyleableElementHost : ElementHost
    {
    }
}
