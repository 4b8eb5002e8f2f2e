/*
 * Ties a transaction level to its manager so that disposing the handle disposes that level.
 */
using System;

namespace ObjectRepository
{
	internal class TransactionHandle : IDisposable
	{
		private TransactionMgr transactionMgr;
		private int transactionLevel;

		internal TransactionHandle(TransactionMgr transactionMgr, int transactionLevel)
		{
			this.transactionMgr = transactionMgr;
			this.transactionLevel = transactionLevel;
		}

		#region IDisposable members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected void Dispose(bool disposing)
		{
			// dispose managed ressources
			if (disposing)
			{
				// The field is nulled afterwards, so only the first Dispose reaches the manager.
				if (transactionMgr != null)
					transactionMgr.DisposeTransaction(transactionLevel);

				transactionMgr = null;
			}
		}

		#endregion
	}
}
