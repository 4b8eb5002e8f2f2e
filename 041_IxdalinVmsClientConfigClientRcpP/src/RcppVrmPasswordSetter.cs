/*
 * Changes a VRM's password asynchronously and reports the outcome through the WritingResult event.
 */
using System;
using Ixdalin.Vms.Frontend.Shared.RcppCapabilities;

namespace Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector.Imp
{
	/// <summary>
	/// Sets a VRM's service password through the RCP+ connection manager, as RcppDisablePasswordEnforcement sets a
	/// device's initial one.
	/// </summary>
	public class RcppVrmPasswordSetter : IVrmPasswordSetter
	{
		/// <summary>
		/// Passed as the level argument of SetPassword on every call.
		/// </summary>
		const int ServiceLevel = 2;
		private readonly IRcppConnectionManager rcppConnectionManager;

		public RcppVrmPasswordSetter( IRcppConnectionManagerFactory rcppConnectionManagerFactory )
		{
			// The one manager made here serves every later write of this setter.
			rcppConnectionManager = rcppConnectionManagerFactory.Create();
		}

		public event EventHandler<VrmNewPasswordResultEventArgs> WritingResult;

		public void WriteNewPasswordAsynchronously( string protocol, string ipAddress, string userName, string password, string newPassword )
		{
			// A null current password is sent as an empty string. The callback ignores the
			// protocol, address and result it receives and raises WritingResult with only the
			// success flag and the new password.
			rcppConnectionManager.SetPassword( protocol, ipAddress, password ?? string.Empty, ServiceLevel, newPassword,
			                                   ( p, ip, success, result ) => WritingResult?.Invoke( this, new VrmNewPasswordResultEventArgs( success, newPassword ) ) );
			// Subscribe to WritingResult before calling, because the outcome is reported only
			// through that event.
			rcppConnectionManager.Execute();
		}
	}
}
