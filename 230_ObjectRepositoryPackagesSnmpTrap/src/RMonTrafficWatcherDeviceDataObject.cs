using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.SnmpTrap
{
	/// <summary>
	/// Remote-monitoring device that watches network traffic (the bandwidth and quality events of
	/// IRMonTrafficWatcher); the tree shows it with the network monitor image.
	/// </summary>
	[DataClassAttribute(typeof(SnmpTrapPackage))]
	public class RMonTrafficWatcherDeviceDataObject : RMonBaseDeviceDataObject
	{
		/// <summary>
		/// Empty constructor for the store to rebuild the object from saved data.
		/// </summary>
		public RMonTrafficWatcherDeviceDataObject() {}
	}
}
