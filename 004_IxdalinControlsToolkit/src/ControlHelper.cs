using System.Windows.Forms;

namespace Ixdalin.Controls.Toolkit
{
    public static class ControlHelper
    {
        /// <summary>The innermost control that has the focus within the container; null if none has.</summary>
        public static Control FindFocusedControl(Control control)
        {
            var container = control as ContainerControl;
            while (container != null && container.ActiveControl != null)
            {
                control = container.ActiveControl;
                container = control as ContainerControl;
            }

            return control != null && control.Focused ? control : null;
        }
    }
}
