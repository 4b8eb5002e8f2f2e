/*
 * Sets an initial password over the rcpp protocol for a device whose stored authentication state
 * is NeedsInitialPassword, using the device's address and password. A failed call is logged and
 * its localized error message returned; success, or any other state, returns an empty string.
 */
namespace Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter
{
	using System;
	using System.Linq;
	using System.Threading.Tasks;
	using Ixdalin.Vms.Client.ConfigClient.Scan.Model;
	using Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.AuthenticateDevices;
	using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
	using log4net;

	public static class PasswordEnforcementUtility
	{
		private static readonly ILog Logger = LogManager.GetLogger(typeof(PasswordEnforcementUtility));
		private const string RcppProtocol = "rcpp";

		public static async Task<string> SetInitialPasswordAsync(IAssignedDevice device, IDisablePasswordEnforcement passwordEnforcement)
		{
			if (device.ExtraData.Get(DeviceProperty.AuthenticationState, AuthenticationState.Pending) == AuthenticationState.NeedsInitialPassword)
			{
				var connectionArg = new ConnectionArg(RcppProtocol, device.NetworkAddress, device.Password);
				// Only one connection argument is sent, so the first result is the one for this
				// device.
				var setInitialPasswordResults = await passwordEnforcement.SetInitialPasswordAsync(new[] { connectionArg }).ConfigureAwait(false);

				var setInitialPasswordResult = setInitialPasswordResults.First();
				if (!setInitialPasswordResult.Success)
				{
					var errorMessage = Resource.InitialPasswordCouldNotBeSet;
					Logger.WarnFormat($"{errorMessage} NetworkAddress='{device.NetworkAddress}', DeviceType='{device.DeviceType}'");
					return errorMessage;
				}
			}

			return string.Empty;
		}
	}
}
