using System.Windows.Forms;

namespace Ixdalin.Vms.Config.SnmpTrapUiControls
{
    /// <summary>
    /// The dialog of the SNMP trap logger (<see cref="SnmpTrapLoggerCtrl"/>), opened from the receiver editor.
    /// </summary>
    public class SnmpTrapLoggerDlg : Form
    {
        public SnmpTrapLoggerDlg()
        {
            var loggerCtrl = new SnmpTrapLoggerCtrl { Dock = DockStyle.Fill };
            Controls.Add(loggerCtrl);
            Size = loggerCtrl.Size;
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
