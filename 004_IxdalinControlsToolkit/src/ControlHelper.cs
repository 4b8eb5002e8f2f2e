using System.Windows.Forms;

namespace Ixdalin.Controls.Toolkit
{
    public static class ControlHelper
    {
        /// <summary>Stops the control from redrawing while it is changed in bulk (until ResumeDrawing).</summary>
        public static void SuspendDrawing(Control control)
        {
            control.SuspendLayout();
        }

        /// <summary>Lets the control redraw again and redraws it.</summary>
        public static void ResumeDrawing(Control control)
        {
            control.ResumeLayout();
            control.Invalidate(true);
        }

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
