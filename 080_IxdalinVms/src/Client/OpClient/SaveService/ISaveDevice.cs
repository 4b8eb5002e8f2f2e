using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;

namespace Ixdalin.Vms.Client.OpClient.SaveService
{
	/// <summary>
	/// Saves one kind of cameo content; callers check WorksWith before calling Save.
	/// </summary>
	public interface ISaveDevice
	{
		/// <summary>
		///     Determines whether this save device works with the specified cameo content.
		/// </summary>
		/// <param name="cameoContent">The cameo content.</param>
		/// <returns>Returns a value indicating whether this save device works with the specified cameo content.</returns>
		bool WorksWith(ICameoContent cameoContent);

		/// <summary>
		///     Saves the specified cameo content.
		/// </summary>
		/// <param name="cameoContent">Content of the cameo.</param>
		void Save(ICameoContent cameoContent);
	}
}
