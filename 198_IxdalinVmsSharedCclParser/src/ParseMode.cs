/*
 * Number base for unprefixed arguments; parsers and the engine default to Decimal.
 */
namespace Ixdalin.Vms.Shared.CclParser
{
    public enum ParseMode
    {
        Hexadecimal,
        Decimal
    }
}
