/*
 * Public category enum with None as zero, and Base, Expansion and Optional numbered 1 to 3.
 */
namespace Ixdalin.Vms.Client.ConfigClient.LicenseManager
{
    public enum LicenseCategory
    {
        None = 0x0,

        Base = 0x01,

        Expansion = 0x02,

        Optional = 0x03,
    }
}
