/*
 * Base event data naming one LUN by storage address, target and LUN; the failure, running and
 * state argument types derive from it.
 */
using System;
using System.Net;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.LunFormatting
{
    public class LunFormattingArgs : EventArgs
    {
        private readonly IPAddress iScsiIpAddress;

        private readonly int targetId;

        private readonly int lunId;

        public LunFormattingArgs(IPAddress iScsiIpAddress, int targetId, int lunId)
        {
            this.iScsiIpAddress = iScsiIpAddress;
            this.targetId = targetId;
            this.lunId = lunId;
        }

        public IPAddress StorageIpAddress
        {
            get
            {
                return iScsiIpAddress;
            }
        }

        public int TargetId
        {
            get
            {
                return targetId;
            }
        }

        public int LunId
        {
            get
            {
                return lunId;
            }
        }

        /// <summary>
        /// Combines the three parts with XOR, consistent with Equals, so equal args get equal
        /// hashes; a null address throws here.
        /// </summary>
        public override int GetHashCode()
        {
            return StorageIpAddress.GetHashCode() ^ TargetId.GetHashCode() ^ LunId.GetHashCode();
        }

        /// <summary>
        /// Equal when obj is a LunFormattingArgs or derived instance with the same address, target
        /// and LUN. Extra fields of derived types, such as Error or ProgressState, are not
        /// compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            var args = obj as LunFormattingArgs;
            return args != null &&
                   StorageIpAddress.Equals(args.StorageIpAddress) &&
                   targetId == args.TargetId &&
                   LunId == args.LunId;
        }
    }
}
