/*
 * Carries one camera event to handlers: its signal type, serial number, license plate text and
 * country, and UTC creation time.
 */
using System;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.VrcClients
{
	internal class ReceivedVrcEventArgs : EventArgs
	{
		#region Properties
		public TattileCameraSignalEventType EventType { get; set; }
		public int SerialNumber { get; set; }
		public string LicensePlateString { get; set; }
		public string LicensePlateCountry { get; set; }
		public DateTime CreationTimeUtc { get; set; }
		#endregion
	}
}
