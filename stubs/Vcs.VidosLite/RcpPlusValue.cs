// Stand-in for Vcs.VidosLite.ConfigManager.RcppTools.RcpPlusValue: a value the configuration manager received from a
// device over RCP+, by op code, with the payload of each number (line, input) it came for. The configuration
// manager names a value "<op code, 8 hex digits>/<number>" in its ccValueChanged event.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Vcs.VidosLite.ConfigManager.RcppTools
{
    public class RcpPlusValue
    {
        private readonly Dictionary<ushort, byte[]> payloads = new Dictionary<ushort, byte[]>();

        public RcpPlusValue(uint opCode)
        {
            this.opCode = opCode;
        }

        public uint opCode;

        public void SetPayload(ushort number, byte[] payload)
        {
            payloads[number] = payload ?? new byte[0];
        }

        /// <summary>The first octet of the number's payload.</summary>
        public byte GetByte(ushort number)
        {
            byte[] payload;
            if (!payloads.TryGetValue(number, out payload) || payload.Length < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(number), number, "No value for this number.");
            }
            return payload[0];
        }

        /// <summary>The number's payload read as a flag (an octet, 0 is false).</summary>
        public bool GetBool(ushort number)
        {
            return GetByte(number) != 0;
        }

        /// <summary>The id of a value of this op code for a number.</summary>
        public static string GetId(uint opCode, ushort number)
        {
            return opCode.ToString("X8", CultureInfo.InvariantCulture) + "/" + number.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The number part of a value id ("0A650130/2" gives 2); 0 when the id names no number.</summary>
        public static ushort GetRcppNumDescr(string id)
        {
            ushort number;
            int slash = id == null ? -1 : id.LastIndexOf('/');
            return slash >= 0 && ushort.TryParse(id.Substring(slash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out number)
                ? number
                : (ushort)0;
        }
    }
}
