using System.Collections;

namespace Ixdalin.Vms.Snmp.SnmpEngine
{
	/// <summary>
	/// An SNMP message with its parameter list.
	/// </summary>
	public class SnmpMessage
	{
		/// <summary>
		/// Fields are public and unchecked, so callers must keep them consistent themselves.
		/// </summary>
		public int type;
		public int id;
		public int status;
		public int index;
		public ArrayList parameterlist;
		public string source = "";
		public string destination = "";
		public string context = "";

		public SnmpMessage()
		{
		}

		public SnmpMessage (int Status)
		{
			status = Status;
		}

		/// <summary>
		/// Make a copy; the parameter list is copied shallowly
		/// </summary>
		public SnmpMessage(SnmpMessage src)
		{
			context = src.context;
			destination = src.destination;
			id = src.id;
			index = src.index;
			// Throws NullReferenceException when the source has no parameter list. Only the list
			// is new; the entries stay shared with the source.
			parameterlist = (ArrayList)src.parameterlist.Clone();
			source = src.source;
			status = src.status;
			type = src.type;
		}
	}
}
