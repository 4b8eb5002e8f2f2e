/*
 * Declares a contract exposing four typed sub-device collections: inputs, relays, serial ports and
 * audio devices.
 */
using ObjectRepository.Packages.Core;

namespace ObjectRepository.Packages.Vms
{
	public interface IVcsSubDevices
	{
		/// <summary>
		/// Get-only, so callers cannot assign a different collection.
		/// </summary>
		ValueCollection<InputDataObject> Inputs { get; }
		ValueCollection<RelayDataObject> Relays { get; }
		ValueCollection<SerialPortDataObject> SerialPorts { get; }
		ValueCollection<AudioDeviceDataObject> AudioDevices { get; }
	}
}
