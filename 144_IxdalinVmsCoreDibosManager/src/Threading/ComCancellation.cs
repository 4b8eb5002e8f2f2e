using System;
using System.Runtime.InteropServices;
using System.Threading;
using Ixdalin.Win32;
using log4net;

namespace Ixdalin.Vms.Core.DibosManager.Threading
{
	/// <summary>
	/// Provides cancellation support for COM-calls using <see cref="Ole.CoCancelCall"/>
	/// </summary>
	public sealed class ComCancellation : IDisposable
	{
		private static ILog logger = LogManager.GetLogger(typeof(ComCancellation));

		/// <summary>
		/// Reference holder so the object handed out and the one disposed are the same. It serves
		/// as the lock and lets Dispose zero the id that CancelCall sees.
		/// </summary>
		private class ID
		{
			public int cancellationId;
		}

		private ID id;


		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="cancellationId">needs to be passed to the <see cref="ComCancellation.CancelCall"/> method. Different
		/// <see cref="ComCancellation"/> instances return different values.</param>
		public ComCancellation(out object cancellationId)
		{
			// Must be constructed on the thread that makes the COM call to be cancelled, because
			// the id is that thread's native id.
			cancellationId = id = new ID();
			PrepareComCancellation(out id.cancellationId);
		}

		/// <summary/>
		public void Dispose()
		{
			lock (id)
			{
				// Zero marks the id as released. A second Dispose does nothing, and a later
				// CancelCall only logs.
				if (id.cancellationId != 0)
				{
					ReleaseComCancellation(id.cancellationId);
				}
				id.cancellationId = 0;
			}
		}

		/// <summary>Calls a pending COM call to be cancelled. </summary>
		/// <param name="cancellationId">originates from the ctor</param>
		/// <remarks>Should be able to execute in another thread while the cancelled COM object is still blocked.</remarks>
		public static void CancelCall(object cancellationId)
		{
			ID id = cancellationId as ID;

			// Unlocked pre-check. It is repeated under the lock because Dispose may clear the id
			// meanwhile.
			if (id == null || id.cancellationId == 0)
			{
				logger.Warn("trying to cancel an already released cancellationId");
				return;
			}

			lock (id)
			{
				if (id.cancellationId == 0)
					return;

				try
				{
					logger.WarnFormat("Calling CoCancelCall for thread with id {0} ...", id.cancellationId);
					// The HRESULT is only logged, never thrown. The call waits up to the timeout
					// given as the second argument, here 0.
					uint hresult = Ole.CoCancelCall((uint)id.cancellationId, 0);
					logger.InfoFormat("CoCancelCall for thread with id {0} returned with code {1}", id.cancellationId, hresult);
				}
				catch (COMException e)
				{
					logger.Error("Calling CoCancelCall failed with an exception, cancellationID=" +
										  id.cancellationId.ToString(), e);
				}
			}
		}

		private static void PrepareComCancellation(out int cancellationId)
		{
			// Pins the managed thread to its OS thread so the native id stays valid until
			// EndThreadAffinity in ReleaseComCancellation.
			Thread.BeginThreadAffinity();
			cancellationId = Kernel.GetCurrentThreadId();
			uint rValue = Ole.CoEnableCallCancellation(IntPtr.Zero);

			if (rValue != Ole.S_OK)
			{
				logger.ErrorFormat("CoEnableCallCancellation failed. HRESULT={0}", rValue);
			}
			if( cancellationId != Kernel.GetCurrentThreadId())
			{
				logger.ErrorFormat("ThreadID mismatch: {0} != {1};" , cancellationId, Kernel.GetCurrentThreadId());
			}
		}

		private static void ReleaseComCancellation( int cancellationId )
		{
			// Must run on the thread that ran PrepareComCancellation. A mismatch is only logged.
			if (cancellationId != Kernel.GetCurrentThreadId())
			{
				logger.ErrorFormat("ThreadID mismatch: {0} != {1}", cancellationId, Kernel.GetCurrentThreadId());
			}
			uint rValue = Ole.CoDisableCallCancellation(IntPtr.Zero);

			if (rValue != Ole.S_OK)
			{
				logger.ErrorFormat("CoDisableCallCancellation failed. HRESULT={0}", rValue);
			}
			if (cancellationId != Kernel.GetCurrentThreadId())
			{
				logger.ErrorFormat("ThreadID mismatch: {0} != {1}", cancellationId, Kernel.GetCurrentThreadId());
			}
			Thread.EndThreadAffinity();
		}
	}
}
