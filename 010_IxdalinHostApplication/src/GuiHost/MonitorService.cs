using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Ixdalin.HostApplication.GuiHost
{
    /// <summary>
    /// A form of the operator client that fills one monitor.
    /// </summary>
    public interface IMonitorForm
    {
        /// <summary>Brings the control (on this form) to the front.</summary>
        void SelectControl(Control control);

        /// <summary>Whether the form stays maximized (the user may not restore or resize it).</summary>
        bool AlwaysMaximized { get; set; }

        bool IsFullscreen { get; }

        /// <summary>Shows the control over the whole screen.</summary>
        void EnterFullscreen(Control control);

        void LeaveFullscreen();
    }

    public static class MonitorService
    {
        /// <summary>
        /// The monitor forms that are open.
        /// </summary>
        public static IEnumerable<IMonitorForm> MonitorForms => Application.OpenForms.OfType<IMonitorForm>().ToList();

        /// <summary>
        /// The monitor form a control is on, or null.
        /// </summary>
        public static IMonitorForm FindMonitorForm(Control control)
        {
            return control.FindForm() as IMonitorForm;
        }
    }
}
