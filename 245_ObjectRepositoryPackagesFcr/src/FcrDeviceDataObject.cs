/*
 * Holds the stored settings of one Fcr device: skimming protection, a default door lock release
 * mode, a flag for schedule-based control, and three schedule references. No property has a
 * backing field; each reads and writes through the inherited indexer, keyed by the MethodInfo of
 * the accessor that is running.
 */
using System;
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.Devices;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Packages.Core;
using System.Reflection;

namespace ObjectRepository.Packages.Fcr {

    /// <summary>
    /// Ties this class to FcrPackage through the DataClass attribute.
    /// </summary>
    [DataClass(typeof(FcrPackage))]
	public class FcrDeviceDataObject:DeviceDataObject {

		#region SkimmingProtection
        /// <summary>
        ///Maps to the <see cref="SkimmingProtection"/>
        ///</summary>
        [DataMember()]
		public Boolean SkimmingProtection {			
			   // Each accessor passes its own MethodInfo as the key, for example
			   // get_SkimmingProtection or set_SkimmingProtection, so renaming the property
			   // changes the key.
			   get {return (Boolean)this[MethodInfo.GetCurrentMethod()];}
                set {this[MethodInfo.GetCurrentMethod()] = value;}
		}
		#endregion

		#region DefaultElectricDoorLockReleaseMode
        /// <summary>
        ///Maps to the <see cref="DefaultElectricDoorLockReleaseMode"/>
        ///</summary>
        [DataMember()]
		public ElectricDoorLockReleaseModeEnum DefaultElectricDoorLockReleaseMode {			
			   get {return (ElectricDoorLockReleaseModeEnum)(Int32)this[MethodInfo.GetCurrentMethod()];}
                // The mode is stored as its Int32 value, so Automatic is stored as 2. The getter
                // unboxes that Int32 before casting it back, which maps 0, 1 and 2 to Open, Closed
                // and Automatic.
                set {this[MethodInfo.GetCurrentMethod()] = (Int32)value;}
		}
		#endregion

		#region ScheduleBasedControl
        /// <summary>
        ///Maps to the <see cref="ScheduleBasedControl"/>
        ///</summary>
        [DataMember()]
		public Boolean ScheduleBasedControl {			
			   get {return (Boolean)this[MethodInfo.GetCurrentMethod()];}
                set {this[MethodInfo.GetCurrentMethod()] = value;}
		}
		#endregion

		#region KeepDoorUnlocked
        /// <summary>
        ///Maps to the <see cref="KeepDoorUnlocked"/>
        ///</summary>
        [DataMember()]
		public ScheduleDataObject KeepDoorUnlocked {			
			   // Reads the stored value as a DataObject and then narrows it to ScheduleDataObject.
			   get {return (ScheduleDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()];}
                set {this[MethodInfo.GetCurrentMethod()] = value;}
		}
		#endregion

		#region KeepDoorLocked
        /// <summary>
        ///Maps to the <see cref="KeepDoorLocked"/>
        ///</summary>
        [DataMember()]
		public ScheduleDataObject KeepDoorLocked {			
			   get {return (ScheduleDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()];}
                set {this[MethodInfo.GetCurrentMethod()] = value;}
		}
		#endregion

		#region DoorIsReleasedForAuthorizedCards
        /// <summary>
        ///Maps to the <see cref="DoorIsReleasedForAuthorizedCards"/>
        ///</summary>
        [DataMember()]
		public ScheduleDataObject DoorIsReleasedForAuthorizedCards {			
			   get {return (ScheduleDataObject)(DataObject)this[MethodInfo.GetCurrentMethod()];}
                set {this[MethodInfo.GetCurrentMethod()] = value;}
		}
		#endregion

	}
}
