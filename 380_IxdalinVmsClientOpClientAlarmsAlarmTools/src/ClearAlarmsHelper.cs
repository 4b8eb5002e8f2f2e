using System.Windows.Forms;

namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmTools
{
    /// <summary>
    /// Tells the operator about alarms a clear did not end.
    /// </summary>
    public static class ClearAlarmsHelper
    {
        /// <summary>One message for all alarms left because the event that triggered them still lasts.</summary>
        public static void ShowAlarmLastsMessage(int count)
        {
            MessageBox.Show(string.Format(Resources.AlarmLastsMessage, count));
        }
    }
}
