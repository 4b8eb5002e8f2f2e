/*
 * Parses one LUN format progress record from an RCP payload and exposes it through typed
 * properties. The stream constructor reads the fields in a fixed wire order: a step octet, a
 * status octet, 16-bit progress, a 32-bit address, a target octet and a LUN octet. The address is
 * turned into dotted text as soon as it is read. A second constructor builds a record from values
 * already in hand. Step and status are kept as ushort and cast to FormatStep and FormatStatus only
 * when read, so unknown codes pass through unchanged.
 */
using System;

using log4net;

using Vcs.RcpPlus;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.LunFormatting
{
    internal enum FormatStep
    {
        /// <summary>
        /// Indicates that formatting of span fie system is in progress
        /// </summary>
        HD_STEP_FORMAT_FS = 0x00,
        
        /// <summary>
        /// Indicates that clearing of headers of Span is in progress 
        /// </summary>
        HD_STEP_CLEAR_SPAN_HEADER = 0x02
    }

    /// <summary>
    /// Values are compared with the status octet cast from the payload; a status outside these
    /// three matches no named member.
    /// </summary>
    internal enum FormatStatus
    {
        Failed = 0xff,
        Running = 0x00,
        Finished = 0x02
    }

    internal class FormatInfo
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(FormatInfo));

        private readonly ushort step;

        private readonly ushort status;

        private readonly ushort progress;

        private readonly uint ipDigit;

        private readonly string ipAddress;

        private readonly ushort targetId;

        private readonly ushort lunId;

        public FormatStep Step
        {
            get { return (FormatStep)step; }
        }

        public FormatStatus Status
        {
            get { return (FormatStatus)status; }
        }

        public ushort Progress
        {
            get { return progress; }
        }

        public string IpAddress
        {
            get { return ipAddress; }
        }

        public int TargetId
        {
            get { return targetId; }
        }

        public int LunId
        {
            get { return lunId; }
        }

        /// <summary>
        /// The reads must stay in this order because each call advances the stream. If a read
        /// throws, the exception is only logged, and every field not yet assigned keeps its
        /// default: zero, or null for ipAddress.
        /// </summary>
        public FormatInfo(RcpInputStream rcpInputStream)
        {
            try
            {
                step = Convert.ToUInt16(rcpInputStream.readOctet());
                status = Convert.ToUInt16(rcpInputStream.readOctet());
                progress = rcpInputStream.readUShort();
                ipDigit = rcpInputStream.readULong();
                ipAddress = GetIpAddressString(ipDigit);
                targetId = Convert.ToUInt16(rcpInputStream.readOctet());
                lunId = Convert.ToUInt16(rcpInputStream.readOctet());
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        internal FormatInfo(ushort status, ushort progress, string ip, ushort targetId, ushort lunId, ushort step)
        {
            this.step = step;
            this.status = status;
            this.progress = progress;

            // No raw address is available here, so ipDigit stays zero and only the text form is
            // kept.
            ipDigit = 0;
            ipAddress = ip;
            this.targetId = targetId;
            this.lunId = lunId;
        }

        public static string GetIpAddressString(uint address)
        {
            return Convert.ToString((address & 0xff000000) >> 24) + "."
                   + Convert.ToString((address & 0x00ff0000) >> 16) + "."
                   + Convert.ToString((address & 0x0000ff00) >> 8) + "."
                   + Convert.ToString(address & 0x000000ff);
        }
    }
}
