namespace Ixdalin.Vms.Snmp.SnmpEngine
{
	public enum RMonValuePosition
	{
		/// <summary>
		/// The values 0 and 1 are fixed, so stored or compared integers keep their meaning.
		/// </summary>
		AboveTreshold = 0,
		BelowTreshold = 1,
	}

	public enum SnmpVersion
	{
		/// <summary>
		/// Only two versions are known here; SnmpTrap defaults to SnmpV2 unless it finds the V1
		/// trap type entry.
		/// </summary>
		SnmpV1 = 0,
		SnmpV2 = 1,
	}
}
