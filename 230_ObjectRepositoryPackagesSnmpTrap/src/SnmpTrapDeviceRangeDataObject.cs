/*
 * Stores one inclusive device range as two string members, RangeFrom and RangeTo. Each is read and
 * written through the base indexer, keyed by the accessor method that is currently running.
 */
using System.Reflection;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.SnmpTrap
{
    [DataClass(typeof(SnmpTrapDeviceListPackage))]
    public class SnmpTrapDeviceRangeDataObject : CoreDataObject
    {
        /// <summary>
        /// Both ends start as empty strings rather than null.
        /// </summary>
        public SnmpTrapDeviceRangeDataObject()
        {
            this.RangeFrom = "";
            this.RangeTo = "";
        }

        /// <summary>
        /// A single device is stored with both arguments equal. The strings may hold an IP address
        /// or a host name.
        /// </summary>
        public SnmpTrapDeviceRangeDataObject(string RangeFrom, string RangeTo)
        {
            this.RangeFrom = RangeFrom;
            this.RangeTo = RangeTo;
        }

        public SnmpTrapDeviceRangeDataObject Myself
        {
            get { return this; }
        }

        [DataMember()]
        public string RangeFrom
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember()]
        public string RangeTo
        {
            get { return (string)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

    }
}
