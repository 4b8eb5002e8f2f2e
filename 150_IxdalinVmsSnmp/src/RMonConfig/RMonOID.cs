using System;
using System.Xml.XPath;
using Ixdalin.Vms.Snmp.SnmpEngine;

namespace Ixdalin.Vms.Snmp.RMonConfig
{
	/// <summary>
	/// Helper methods in maniplation of Oids
	/// </summary>
	public class RMonOID
	{
		//
		// constant data members
		//
		private const char OIDDelimiter='.';
		
		/// <summary>
		/// Gets the number after the last period in the OID
		/// </summary>
		/// <param name="OID"></param>
		/// <returns></returns>
		public static uint GetLastNumber(string OID)
		{
			// With no period, the whole string is parsed. Throws FormatException on an empty or
			// non-numeric tail, and on the trailing period in "1.2.".
			return uint.Parse(OID.Substring(OID.LastIndexOf(OIDDelimiter)+1));
		}
		
		/// <summary>
		/// Gets the number between the second last and the last period in the OID
		/// </summary>
		/// <param name="OID"></param>
		/// <returns></returns>
		public static uint GetSecondLastNumber(string OID)
		{
			int i=OID.LastIndexOf(OIDDelimiter);
			int j=OID.LastIndexOf(OIDDelimiter, i-1)+1;

			return uint.Parse(OID.Substring(j, i-j));
		}

		/// <summary>
		/// Adds a suffix to an OID
		/// </summary>
		/// <param name="OID"></param>
		/// <param name="suffix"></param>
		/// <returns></returns>
		public static string AddSuffix(string OID, string suffix)
		{
			// No check is made for empty parts, so "" and "5" give ".5".
			return OID + OIDDelimiter + suffix;
		}
	}
}
