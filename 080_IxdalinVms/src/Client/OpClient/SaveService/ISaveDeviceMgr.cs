using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;

namespace Ixdalin.Vms.Client.OpClient.SaveService
{
	/// <summary>
	/// Keeps the registered save devices and finds the one that handles given cameo content, or
	/// null if none does.
	/// </summary>
	public interface ISaveDeviceMgr
	{
		/// <summary>
		///     Registers the specified save device.
		/// </summary>
		/// <param name="exp">The save device.</param>
		void RegisterSaveDevice(ISaveDevice exp);

		/// <summary>
		///     De-registers the specified save device.
		/// </summary>
		/// <param name="exp">The save device.</param>
		void DeRegisterSaveDevice(ISaveDevice exp);

		/// <summary>
		///     Gets the save device, which works with the cameo content.
		/// </summary>
		/// <param name="cameoContent">Content of the cameo.</param>
		/// <returns>The save device or null.</returns>
		ISaveDevice SaveDevice(ICameoContent cameoContent);
	}
}
