/*
 * Bridges subscriptions to the NewItemsArrived event onto a COM connection point of the container
 * passed to the constructor. add_NewItemsArrived finds the connection point on first use through
 * Init, advises a new sink helper holding the delegate, and keeps the helper and its cookie in a
 * list. remove_NewItemsArrived unadvises the first helper with an equal delegate and releases the
 * connection point when the list becomes empty. All methods lock on the instance, and Dispose
 * unadvises every helper still in the list.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using Ixdalin.VideoSDK.Divar700Lib;
using System;
using System.Runtime.InteropServices.ComTypes;

namespace Ixdalin.VideoSDK.Divar700Lib
{
	[ComVisible(false)]
	internal sealed class _IOpenLiveStreamEvents_EventProvider : _IOpenLiveStreamEvents_Event, global::System.IDisposable
	{
		private IConnectionPointContainer m_ConnectionPointContainer;

		
		private ArrayList m_aEventSinkHelpers;

		
		private IConnectionPoint m_ConnectionPoint;

		
		/// <summary>
		/// Runs under the caller's lock whenever m_ConnectionPoint is null, so it repeats after
		/// each full teardown. The IID in the byte array selects which connection point the
		/// container returns.
		/// </summary>
		private void Init()
		{
			IConnectionPoint connectionPoint;
			Guid iID = new Guid(new byte[16]
			{
				181,
				2,
				191,
				187,
				216,
				9,
				17,
				68,
				182,
				107,
				251,
				61,
				239,
				96,
				201,
				19
			});
			m_ConnectionPointContainer.FindConnectionPoint(ref iID, out connectionPoint);
			m_ConnectionPoint = connectionPoint;
			m_aEventSinkHelpers = new ArrayList();
		}

		
		public void add_NewItemsArrived(_IOpenLiveStreamEvents_NewItemsArrivedEventHandler d)
		{
			global::System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				// Each call adds its own helper and cookie, even for a delegate that is already
				// subscribed.
				_IOpenLiveStreamEvents_SinkHelper sinkHelper = new _IOpenLiveStreamEvents_SinkHelper();
				int pdwCookie;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_NewItemsArrivedDelegate = d;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				global::System.Threading.Monitor.Exit(this);
			}
		}

		
		public void remove_NewItemsArrived(_IOpenLiveStreamEvents_NewItemsArrivedEventHandler d)
		{
			global::System.Threading.Monitor.Enter(this);
			try
			{
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int count = m_aEventSinkHelpers.Count;
				int index = 0;
				if (0 < count)
				{
					_IOpenLiveStreamEvents_SinkHelper sinkHelper;
					while (true)
					{
						sinkHelper = (_IOpenLiveStreamEvents_SinkHelper)m_aEventSinkHelpers[index];
						// The null check skips helpers whose delegate was never set. Only the
						// first helper with an equal delegate is removed; later duplicates stay.
						if (sinkHelper.m_NewItemsArrivedDelegate != null && sinkHelper.m_NewItemsArrivedDelegate.Equals(d))
						{
							break;
						}
						if (++index >= count)
						{
							return;
						}
					}
					m_aEventSinkHelpers.RemoveAt(index);
					m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
					// count is the size before RemoveAt, so 1 means the list has just emptied. The
					// connection point is then released and set to null, and the next add_ call
					// runs Init again.
					if (count <= 1)
					{
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
					}
				}
			}
			finally
			{
				global::System.Threading.Monitor.Exit(this);
			}
		}

		
		public _IOpenLiveStreamEvents_EventProvider(object container)
		{
			m_ConnectionPointContainer = (IConnectionPointContainer)container;
		}

		
		/// <summary>
		/// Unadvises every attached sink and releases the connection point.
		/// </summary>
		public void Dispose()
		{
			global::System.Threading.Monitor.Enter(this);
			try
			{
				// Skipped when nothing is subscribed. m_aEventSinkHelpers is never null while this
				// field is set, because Init sets both and teardown clears both.
				if (m_ConnectionPoint != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						_IOpenLiveStreamEvents_SinkHelper sinkHelper = (_IOpenLiveStreamEvents_SinkHelper)m_aEventSinkHelpers[index];
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
					}
					Marshal.ReleaseComObject(m_ConnectionPoint);
					m_ConnectionPoint = null;
					m_aEventSinkHelpers = null;
				}
			}
			finally
			{
				global::System.Threading.Monitor.Exit(this);
			}
			global::System.GC.SuppressFinalize(this);
		}
	}
}
