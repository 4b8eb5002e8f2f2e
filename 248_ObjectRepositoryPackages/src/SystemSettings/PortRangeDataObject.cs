/*
 * Holds a pair of integer bounds, Min and Max, each stored through the inherited DataObject
 * indexer keyed by its accessor, and belongs to the system settings package; the parameterless
 * constructor gives 0 and 0.
 */
using ObjectRepository.TypeSystem;
using System.Reflection;

namespace ObjectRepository.Packages.SystemSettings
{
	[DataClass(typeof(SystemSettingsPackage))]
	public class PortRangeDataObject : DataObject
	{
		public PortRangeDataObject()
			: this(0, 0)
		{
		}

		public PortRangeDataObject(int min, int max)
		{
			Min = min;
			Max = max;
		}

		[DataMember]
		public int Min
		{
			get { return (int) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}

		[DataMember]
		public int Max
		{
			get { return (int) this[MethodBase.GetCurrentMethod()]; }
			set { this[MethodBase.GetCurrentMethod()] = value; }
		}
	}
}
