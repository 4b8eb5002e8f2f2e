namespace Ixdalin.Vms.Snmp.SnmpComparators
{
	/// <summary>
	/// Goals:
	/// - static methods to return true or false to how they would match or not
	///   to a specific rule
	/// 
	/// </summary>
	public class SnmpOIDComparator
	{

		/// <summary>
		/// Does the TrapOID match?
		/// </summary>
		/// <returns></returns>
		public static bool DoesOIDMatch (string OIDReceived, string OIDPrefix)
		{
			return OIDReceived == OIDPrefix;
		}

		/// <summary>
		/// Does the TrapOID match the prefix followed by a suffix
		/// in the range from OIDSuffixFirst to OIDSuffixLast?
		/// </summary>
		/// <returns></returns>
		public static bool DoesOIDMatch (string OIDReceived, string OIDPrefix, uint OIDSuffixFirst, uint OIDSuffixLast)
		{
			// Tries each suffix in turn. When first is greater than last, nothing matches. If last
			// is uint.MaxValue, i++ wraps to 0 and the loop never ends.
			for(uint i=OIDSuffixFirst ; i<=OIDSuffixLast ; i++)
			{
				if (DoesOIDMatch (OIDReceived, OIDPrefix+"."+i.ToString()))
					return true;
			}
			return false;
		}
	
	}
}
