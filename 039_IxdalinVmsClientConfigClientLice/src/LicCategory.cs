/*
 * Internal category enum where Base starts at 1, so Expansion is 2 and Optional is 3, matching
 * LicenseCategory.
 */
namespace Ixdalin.Vms.Client.ConfigClient.LicenseManager
{
    enum LicCategory
    {
        Base = 1,
        Expansion,
        Optional
    }
}
