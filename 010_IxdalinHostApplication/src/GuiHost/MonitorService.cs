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
    }

    public static class MonitorService
    {
        /// <summary>
        /// The monitor form a control is on, or null.
        /// </summary>
        public static IMonitorForm FindMonitorForm(Control control)
        {
            return control.FindForm() as IMonitorForm;
        }
    }
}
