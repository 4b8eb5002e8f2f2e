/*
 * Lists the three door lock release modes, numbered 0 to 2.
 */
namespace ObjectRepository.Packages.Fcr {
	public enum ElectricDoorLockReleaseModeEnum:int {
        Open, 
        Closed, 
        Automatic
	}
}
