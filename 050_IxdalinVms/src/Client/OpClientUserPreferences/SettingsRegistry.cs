using Ixdalin.HostApplication.Api.Application;

namespace Ixdalin.Vms.Client.OpClientUserPreferences
{
	/// <summary>
	/// Registers the operator client's settings ("AuthenticatedSettingsRegistry" after a log-on; the
	/// archive player registers them when it starts). No settings are defined by the parts built so far.
	/// </summary>
	public class SettingsRegistry : ISettingsRegistrator
	{
		public void RegisterSettings()
		{
		}
	}
}
