/*
 * Sets an initial password on a batch of devices through one connection manager and returns the
 * per-device outcomes as a task. SetInitialPasswordAsync supplies a SetPassword call with an empty
 * current password at service level 2. ExecuteCommandAsync queues that call for each address and
 * collects feedback into a shared list. It then runs the manager and completes the task from the
 * manager's finish callback.
 */
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.If.Capabilities;
using Ixdalin.Vms.Frontend.Shared.RcppCapabilities;
using System.Threading.Tasks;
using log4net;

namespace Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector.Imp
{
	public class RcppDisablePasswordEnforcement : IDisablePasswordEnforcement
	{
		const int ServiceLevel = 2;
		private readonly IRcppConnectionManager rcppConnectionManager;
		private static readonly ILog Logger = LogManager.GetLogger(typeof(RcppDisablePasswordEnforcement));
		private int connectCounter;

		public RcppDisablePasswordEnforcement( IRcppConnectionManagerFactory rcppConnectionManagerFactory )
		{
			rcppConnectionManager = rcppConnectionManagerFactory.Create();
		}

		public Task<System.Collections.Generic.List<PasswordEnforcementResult>> SetInitialPasswordAsync(
			ConnectionArg[] ipAddresses)
		{
			return ExecuteCommandAsync(ipAddresses,
				(string protocol, string ipAddress, string password, FeedbackAction feedbackAction) =>
				{
					rcppConnectionManager.SetPassword(protocol, ipAddress, string.Empty, ServiceLevel,
						password, feedbackAction);
				});
		}

		private Task<System.Collections.Generic.List<PasswordEnforcementResult>> ExecuteCommandAsync( ConnectionArg[] ipAddresses, System.Action<string, string, string, FeedbackAction> action )
		{
			var completion = new TaskCompletionSource<System.Collections.Generic.List<PasswordEnforcementResult>>();
			Logger.DebugFormat( "{0}", connectCounter );
			System.Threading.Interlocked.Increment( ref connectCounter );

			var responseList = new System.Collections.Generic.List<PasswordEnforcementResult>();
			var validIps = 0;
			foreach(var ipAddress in ipAddresses )
			{
				action.Invoke( ipAddress.Protocol, ipAddress.IpAddress, ipAddress.Password,
				               ( protocol, ip, success, result ) =>
				               {
					               // Each feedback callback adds one result carrying the protocol,
					               // address and success flag it reports.
					               responseList.Add( new PasswordEnforcementResult( protocol, ip, success));
				               } );
				Logger.DebugFormat( "ip: {0}", ipAddress );
				validIps++;
			}

			// An empty array completes the task at once with an empty list, without running the
			// manager.
			if(validIps == 0)
			{
				completion.SetResult(responseList );
				return completion.Task;
			}
			// The task finishes when the manager invokes this callback, returning the list that
			// the feedback callbacks filled.
			rcppConnectionManager.Execute(() => { completion.SetResult(responseList ); });

			return completion.Task;
		}
	}
}
