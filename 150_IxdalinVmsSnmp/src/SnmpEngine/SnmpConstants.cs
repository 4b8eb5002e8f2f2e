/*
 * Trap-type varbind key that RMonEngine checks for rising or falling alarms.
 */
namespace Ixdalin.Vms.Snmp.SnmpEngine
{
    class SnmpConstants
    {
        public const string mcsSnmpTrapType = "1.3.6.1.6.3.1.1.4.1.0";
    }
}
