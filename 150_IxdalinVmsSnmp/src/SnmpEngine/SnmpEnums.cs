namespace Ixdalin.Vms.Snmp.SnmpEngine
{
	public enum RMonValuePosition
	{
		/// <summary>
		/// The values 0 and 1 are fixed, so stored or compared integers keep their meaning.
		/// </summary>
		AboveTreshold = 0,
		BelowTreshold = 1,
		Exceeded = AboveTreshold,
		Normal = BelowTreshold,
	}

	public enum SnmpVersion
	{
		/// <summary>
		/// Only two versions are known here; SnmpTrap defaults to SnmpV2 unless it finds the V1
		/// agent address entry.
		/// </summary>
		SnmpV1 = 0,
		SnmpV2 = 1,
		V1 = SnmpV1,
		V2C = SnmpV2,
	}
}
