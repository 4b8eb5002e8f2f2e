namespace Ixdalin.Vms.Core
{
	/// <summary>
	/// Allgemeines Interface für einen VMS Serverdienst.
	/// </summary>
	public interface IGartevoService
	{
		/// <summary>
		/// Startet den Service.
		/// </summary>
		void Start();
		/// <summary>
		/// Stopt den Service.
		/// </summary>
		void Stop();
	} // interface IGartevoService
} // namespace Ixdalin.Vms.Core
