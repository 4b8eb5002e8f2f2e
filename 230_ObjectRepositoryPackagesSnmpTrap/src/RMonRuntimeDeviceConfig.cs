/*
 * Holds per-device runtime RMON event and alarm identifiers, tied to a device only by its Guid.
 * Each value is stored through the base DataObject indexer, keyed by the accessor's own method.
 */
using ObjectRepository.TypeSystem;
using System;
using System.Reflection;
namespace ObjectRepository.Packages.SnmpTrap
{

    [DataClassAttribute(typeof(SnmpTrapPackage))]
    public class RMonRuntimeDeviceConfig : DataObject
    {
        // Make sure public constructor is not present for Datamodelle !
        private RMonRuntimeDeviceConfig() { }
        public RMonRuntimeDeviceConfig(Guid DeviceId)
        {
            this.DeviceId = DeviceId;
            // The identifiers start at 0 here, whereas RMonBaseDeviceDataObject's constructor
            // starts its own IDEvent, IDAlarmFrom and IDAlarmTo at 1.
            this.IDEvent = 0;
            this.IDAlarmFrom = 0;
            this.IDAlarmTo = 0;
        }

        /// <summary>
        /// Cross-reference to the Device.
        /// </summary>
        [DataMember]
        public Guid DeviceId
        {
            // The getter unboxes the stored value, so a missing or differently typed value throws
            // instead of returning an empty Guid.
            get { return (Guid)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public uint IDEvent
        {
            get { return (uint)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public uint IDAlarmFrom
        {
            get { return (uint)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public uint IDAlarmTo
        {
            get { return (uint)this[MethodBase.GetCurrentMethod()]; }
            set { this[MethodBase.GetCurrentMethod()] = value; }
        }
    }
}
