using System.Reflection;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.EventsAndAlarms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.SnmpTrap
{
    /// <summary>
    /// The SNMP settings of the system, a single record: the port SNMP get requests are answered on,
    /// the system contact, description and location, the trap receivers, and the event types that
    /// send no trap.
    /// </summary>
    [DataClass(typeof(SnmpTrapPackage), SecurityCheck = Secured.None), InstanceLimit(1)]
    public class SnmpSettingsDataObject : DataObject
    {
        private SnmpSettingsDataObject()
        {
        }

        public SnmpSettingsDataObject(int snmpGetPort)
        {
            SnmpGetPort = snmpGetPort;
        }

        [DataMember]
        public int SnmpGetPort
        {
            get { return (int)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string SystemContact
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string SystemDescription
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public string SystemLocation
        {
            get { return (string)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        /// <summary>
        /// Network addresses the traps are sent to.
        /// </summary>
        [DataMember(typeof(string))]
        public ValueCollection<string> TrapReceivers
        {
            get { return new ValueCollection<string>(this[MethodInfo.GetCurrentMethod()]); }
        }

        /// <summary>
        /// Event types that send no trap; linked only, not owned.
        /// </summary>
        [DataMember(typeof(EventTypeDataObject), Binding.Aggregate)]
        public ValueCollection<EventTypeDataObject> DeniedEventTypes
        {
            get { return new ValueCollection<EventTypeDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
        }
    }
}
