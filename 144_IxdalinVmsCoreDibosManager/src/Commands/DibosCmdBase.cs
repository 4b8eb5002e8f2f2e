/*
 * Abstract base for commands run through the command executor: subclasses supply Execute and may
 * override the timeout and cancel limits, while Cancel throttles and counts attempts against the
 * cancellationId a subclass records during Execute.
 */
using System;
using Ixdalin.Vms.Core.CommandExecutor;
using Ixdalin.Vms.Core.DibosManager.Threading;

namespace Ixdalin.Vms.Core.DibosManager.Commands
{
	internal enum CancelState: int { Success, Failed, Postponed };

	internal abstract class DibosCmdBase : ICmdCancelable
	{
		protected readonly DibosDescriptor desc;
		protected readonly DibosServerManagerImpl dibosServerManager;
		DateTime lastCancel;
		protected int numCancels;
		protected object cancellationId;

		public DibosDescriptor Descriptor { get { return desc; } }

		protected DibosCmdBase( DibosServerManagerImpl dibosServerManager, DibosDescriptor desc )
		{
			this.desc = desc;
			this.dibosServerManager = dibosServerManager;
		}

		public override String ToString()
		{
			return String.Format( "{0}({1})", GetType().Name, desc.NetworkAddress );
		}

		public abstract void Execute();

		public virtual int TimeoutMS { get { return 0; } }
		public virtual int MaxCancels { get { return 1; } }
		public virtual int DelayBetweenCancelsMS {
			get {
				int result = UpdatedAppSettings.AppSettings.GetInt("DiBosCancelRetryTimoutMS", 200);
				return result; } }

		public virtual CancelState Cancel()
		{
			// Checked before counting, so a postponed call uses no attempt; lastCancel starts at
			// DateTime.MinValue, so the first call always gets past this check.
			if( lastCancel.AddMilliseconds( DelayBetweenCancelsMS ) > DateTime.Now ) {
				return CancelState.Postponed;
			}

			// With MaxCancels 1 and a 200 ms delay: the first call succeeds, one within 200 ms is
			// postponed, and any later one fails.
			if( ++numCancels > MaxCancels ) {
				return CancelState.Failed;
			}
			else {
				lastCancel = DateTime.Now;
				ComCancellation.CancelCall( cancellationId );
				return CancelState.Success;
			}
		}
	}
}
