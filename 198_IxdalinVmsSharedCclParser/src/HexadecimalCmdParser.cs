/*
 * Parser for the zero-argument HEX command, matched case-insensitively.
 */
namespace Ixdalin.Vms.Shared.CclParser
{
    internal class HexadecimalCmdParser : GenericCmdParser
    {
        public HexadecimalCmdParser()
            : base("HEX", 0)
        {
        }
    }
}
