/*
 * Progress event data for a running format: the LUN plus the progress value, taken as-is from the
 * indication's 16-bit progress field.
 */
using System.Net;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.LunFormatting
{
    public class LunFormattingRunningArgs : LunFormattingArgs
    {
        private readonly int progressState;

        public LunFormattingRunningArgs(IPAddress iScsiIpAddress, int targetID, int lunID, int progressState)
            : base(iScsiIpAddress, targetID, lunID)
        {
            this.progressState = progressState;
        }

        public int ProgressState
        {
            get { return progressState; }
        }
    }
}
