/*
 * Immutable record of one LUN: iSCSI address, target and LUN. LunFormatter uses it as the entry
 * type of its list and as the state object sent with each RCP request. It does not override
 * Equals, so lookups compare its fields one by one.
 */
using System.Net;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.LunFormatting
{
    internal class LunFormatterInfo
    {
        private readonly IPAddress iScsiIpAddress;

        private readonly int targetId;

        private readonly int lunId;

        public LunFormatterInfo(IPAddress iScsiIpAddress, int targetId, int lunId)
        {
            this.iScsiIpAddress = iScsiIpAddress;
            this.targetId = targetId;
            this.lunId = lunId;
        }

        public IPAddress IScsiIpAddress
        {
            get { return iScsiIpAddress; }
        }

        public int TargetId
        {
            get { return targetId; }
        }

        public int LunId
        {
            get { return lunId; }
        }
    }
}
