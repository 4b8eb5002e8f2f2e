using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Ixdalin.Vms.Shared.Dome.Support
{
    /// <summary>The bytes of an aux command code: hexadecimal bytes separated by blanks (e.g. "01 04 07 02").
    /// A part that is no hexadecimal number throws a FormatException, one above FF an OverflowException.</summary>
    internal static class AuxCommandCode
    {
        internal static byte[] Parse(string code)
        {
            return code.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                       .Select(b => byte.Parse(b, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture)).ToArray();
        }
    }

    /// <summary>Sony VISCA (R-vision FCB cameras): header 8x with the camera address x, the command bytes, terminator FF.</summary>
    public static class RvisionSonyViscaCommandProtocol
    {
        public static byte[] Format(string code, short address, string protocol)
        {
            byte[] command = AuxCommandCode.Parse(code);
            if (command.Length == 0)
            {
                return command;
            }
            if (address < 1 || address > 7)
            {
                throw new OverflowException("VISCA addresses are 1 to 7");
            }
            return new[] { (byte)(0x80 | address) }.Concat(command).Concat(new byte[] { 0xFF }).ToArray();
        }
    }

    /// <summary>ONVIF PTZ auxiliary commands are text (e.g. "tt:Wiper|On"), sent as it is written.</summary>
    public static class OnvifCommandProtocol
    {
        public static byte[] Format(string code)
        {
            return Encoding.UTF8.GetBytes(code.Trim());
        }
    }

    /// <summary>BiPhase/Bilinx domes: the dome address (high byte, low byte) followed by the command bytes.</summary>
    public static class BiPhaseBilinxAuxCommandProtocol
    {
        public static byte[] Format(string code, short address, string protocol)
        {
            byte[] command = AuxCommandCode.Parse(code);
            if (command.Length == 0)
            {
                return command;
            }
            return new[] { (byte)(address >> 8), (byte)address }.Concat(command).ToArray();
        }
    }
}
