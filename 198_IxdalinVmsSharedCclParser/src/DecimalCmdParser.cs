/*
 * Parser for the zero-argument DECIMAL command, matched case-insensitively.
 */
namespace Ixdalin.Vms.Shared.CclParser
{
    internal class DecimalCmdParser : GenericCmdParser
    {
        public DecimalCmdParser()
            : base("DECIMAL", 0)
        {
        }
    }
}
