using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;

namespace Ixdalin.Vms.Client.OpClient.SaveService
{
	/// <summary>
	/// Saves the content of a Cameo on user request and reports whether saving is allowed and
	/// enabled.
	/// </summary>
	public interface ISaveCameoService
	{
		/// <summary>
		///     Saves the content of the specified Cameo to a user selected file.
		/// </summary>
		/// <param name="cameo">The Cameo to save.</param>
		void Save(ICameo cameo);

		/// <summary>
		///     Gets a value indicating whether this instance IsAllowed.
		/// </summary>
		bool IsAllowed();

		/// <summary>
		///     Gets a value indicating whether this instance is enabled for the specified Cameo.
		/// </summary>
		/// <param name="cameo">The Cameo.</param>
		bool IsEnabled(ICameo cameo);
	}
}
