using System;
using System.Collections;
using System.Net;

namespace Ixdalin.Vms.Snmp.SnmpEngine
{
	/// <summary>
	/// Data object for OID/Value pair,
	/// held in SnmpTrap.allDataEntries
	/// </summary>
	[Serializable]
	public class SnmpTrapData
	{
		public string OID;
		public string Value;

		public string Oid
		{
			get { return OID; }
		}

		internal SnmpTrapData(string OID, string Value)
		{
			this.OID = OID;
			this.Value = Value;
		}
	}

	/// <summary>
	/// Because SnmpV1TrapPDU and SnmpV2TrapPDU are obviously too complex
	/// and uncomfortable to access values, this is a new Payload Object
	/// to be sent to consumers of the SnmpTrapEvent.
	/// The information gets preprocessed when the Trap arrives.
	/// </summary>
	[Serializable]
	public class SnmpTrap
	{
		/// <summary>
		/// Setting the sender of the message like Message.source
		/// </summary>
		public IPAddress sender;
		/// <summary>
		/// For Version 1 Traps the original type value of the message, there is no OID stating this
		/// in SNMP V1
		/// </summary>
		public string snmpV1Type; 
		/// <summary>
		/// Setting the snmpversion to V1 or V2
		/// </summary>
		public SnmpVersion snmpVersion;
		/// <summary>
		/// Array containing all Data as object SnmpTrapData
		/// </summary>
		public SnmpTrapData[] allDataEntries;

		public IPAddress Sender
		{
			get { return sender; }
		}

		public SnmpTrapData[] GetTrapData()
		{
			return allDataEntries;
		}

		/// <summary>
		/// Constructor for translating a Message to a Payload
		/// </summary>
		/// <param name="msg">msg - SnmpMessage type to be translated to a SnmpTrap object</param>
		public SnmpTrap(SnmpMessage msg)
		{
			// IPAddress.Parse throws on the empty default source, so a trap message must carry a
			// parseable sender address.
			sender = IPAddress.Parse(msg.source);
			snmpVersion = SnmpVersion.SnmpV2;

			// look for the agent address entry that WinSNMP adds to a translated Version 1 Trap; the
			// trap type entry is in every Version 2 Trap too, and gives snmpV1Type only for Version 1

			foreach(SnmpEngine.TKeyValue iKeyValue in msg.parameterlist)
			{
				// If the entry appears more than once, the last one wins for snmpV1Type. Every
				// entry is still copied below.
				if (iKeyValue.Key == "1.3.6.1.6.3.1.1.4.1.0") 
				{
					snmpV1Type = iKeyValue.Value;
				}
				if (iKeyValue.Key == "1.3.6.1.3.1057.1")
				{
					snmpVersion = SnmpVersion.SnmpV1;
				}
			}
			if (snmpVersion == SnmpVersion.SnmpV2)
			{
				snmpV1Type = null;
			}

			// for all others which apply to Version 1 and 2 Traps

			ArrayList myList = new ArrayList();

			// Entries keep their original order, including the trap type entry, so consumers see
			// the full list.
			foreach(SnmpEngine.TKeyValue iKeyValue in msg.parameterlist)
			{
				myList.Add(new SnmpTrapData(iKeyValue.Key, iKeyValue.Value));
			}

			// An empty parameter list gives an empty array, never null. A null list throws in the
			// first loop.
			allDataEntries = (SnmpTrapData[])myList.ToArray(typeof(SnmpTrapData));
		}
	}
}
