/*
 * Failure event data: the LUN plus the FormattingError chosen by LunFormatter. The error is not
 * part of the inherited Equals comparison.
 */
using System.Net;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.LunFormatting
{
    public class LunFormattingFailedArgs : LunFormattingArgs
    {
        private readonly FormattingError error;

        public LunFormattingFailedArgs(IPAddress iScsiIpAddress, int targetID, int lunID, FormattingError error)
            : base(iScsiIpAddress, targetID, lunID)
        {
            this.error = error;
        }

        public FormattingError Error
        {
            get { return error; }
        }
    }
}
