/*
 * Integer-coded list kinds. Filter definition collections persist SnmpTrapFilterListTypes values
 * as int.
 */
namespace ObjectRepository.Packages.SnmpTrap
{
    public enum RMonListTypes : int
    {
        Ignore = 0,
        Idle = 1,
        Bandwidth = 2,
        Quality = 3,
        Generic = 4,
    }

    public enum SnmpTrapFilterListTypes : int
    {
        Ignore = 0,
        Presets = 1,
        Custom = 2,
    }
}
