/*
 * Result of a format state query; LunFormatter reports Formatted only when span size and span
 * count are both nonzero.
 */
namespace Ixdalin.Vms.Client.ConfigClient.Scan.LunFormatting
{
    public enum LunFormatState
    {
        Unknown,
        Formatted,
        UnFormatted
    }
}
