/*
 * State-query result: the LUN, whether it is formatted, and its span count and span size. The
 * properties have private setters and are set once in the constructor.
 */
using System.Net;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.LunFormatting
{
    public class LunFormattingStateArgs : LunFormattingArgs
    {
        public LunFormattingStateArgs(IPAddress iScsiIpAddress, int targetID, int lunID, LunFormatState lunState, uint spanCount, uint spanSize)
            : base(iScsiIpAddress, targetID, lunID)
        {
            LunState = lunState;
            SpanCount = spanCount;
            SpanSize = spanSize;
        }

        public LunFormatState LunState { get; private set; }

        public uint SpanCount { get; private set; }

        public uint SpanSize { get; private set; }
    }
}
