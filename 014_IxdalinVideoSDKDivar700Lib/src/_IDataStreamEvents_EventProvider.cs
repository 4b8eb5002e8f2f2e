/*
 * Bridges .NET subscriptions for the Disconnected, VolumeChanged and ConnectionStateChanged events
 * onto a COM connection point found on the container object given to the constructor. Each add_
 * call finds the connection point through Init if there is none yet. It then creates a new sink
 * helper that holds only that one delegate, advises it, and stores the helper with its cookie in
 * one list shared by all three events. Each remove_ call unadvises the first helper that holds an
 * equal delegate, and releases the connection point once the last helper is gone. Every method
 * locks on the instance, and Dispose unadvises whatever remains.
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
	internal sealed class _IDataStreamEvents_EventProvider : _IDataStreamEvents_Event, global::System.IDisposable
	{
		/// <summary>
		/// Source of the connection point, cast from the constructor argument. It is kept for every
		/// later Init, because the connection point itself is dropped and found again whenever the
		/// last subscription is removed.
		/// </summary>
		private IConnectionPointContainer m_ConnectionPointContainer;

		
		/// <summary>
		/// Holds one sink helper per successful add_ call, across all three events. It is created
		/// together with m_ConnectionPoint in Init and set to null together with it.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;

		
		/// <summary>
		/// Null until the first subscription, and null again after the last removal or after
		/// Dispose; the add_ methods test it to decide whether Init must run.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;

		
		/// <summary>
		/// Looks up the connection point for the event interface given by the fixed IID below and
		/// starts an empty helper list. Callers hold the instance lock. It runs again after every
		/// full teardown, so a subscription made after the last one was removed gets a new
		/// connection point.
		/// </summary>
		private void Init()
		{
			IConnectionPoint connectionPoint;
			Guid iID = new Guid(new byte[16]
			{
				10,
				245,
				127,
				175,
				61,
				46,
				249,
				69,
				149,
				224,
				135,
				173,
				247,
				167,
				226,
				103
			});
			// The ComTypes signature turns a failure HRESULT into an exception. That leaves
			// m_ConnectionPoint null, so the next add_ call tries again.
			m_ConnectionPointContainer.FindConnectionPoint(ref iID, out connectionPoint);
			m_ConnectionPoint = connectionPoint;
			m_aEventSinkHelpers = new ArrayList();
		}

		
		public void add_Disconnected(_IDataStreamEvents_DisconnectedEventHandler d)
		{
			// The instance itself is the lock shared by every add_ method, every remove_ method
			// and Dispose, so the list and the connection point always change together.
			global::System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				// A new helper is made on each call, so adding the same delegate twice makes two
				// COM subscriptions, and two removes are needed to drop both.
				_IDataStreamEvents_SinkHelper sinkHelper = new _IDataStreamEvents_SinkHelper();
				int pdwCookie;
				// Advise runs before the helper is added to the list, so if it throws nothing is
				// recorded; the cookie it returns is what Unadvise needs later.
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_DisconnectedDelegate = d;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				global::System.Threading.Monitor.Exit(this);
			}
		}

		
		public void remove_Disconnected(_IDataStreamEvents_DisconnectedEventHandler d)
		{
			global::System.Threading.Monitor.Enter(this);
			try
			{
				// A null list means nothing was ever added or everything is already torn down, so
				// the call does nothing.
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int count = m_aEventSinkHelpers.Count;
				int index = 0;
				if (0 < count)
				{
					_IDataStreamEvents_SinkHelper sinkHelper;
					while (true)
					{
						sinkHelper = (_IDataStreamEvents_SinkHelper)m_aEventSinkHelpers[index];
						// The list is shared by all three events, so helpers made for another
						// event have this field null and are skipped. Equals matches delegates
						// with the same target and method, and only the first match is removed.
						if (sinkHelper.m_DisconnectedDelegate != null && sinkHelper.m_DisconnectedDelegate.Equals(d))
						{
							break;
						}
						// No helper holds d, so the method returns without touching the connection
						// point. Example: with 3 helpers and no match, index goes 1, 2, 3 and the
						// loop stops at 3.
						if (++index >= count)
						{
							return;
						}
					}
					m_aEventSinkHelpers.RemoveAt(index);
					m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
					// count was read before RemoveAt, so a count of 1 means the list is now empty.
					// With a count of 2 the connection point stays for the remaining helper.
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

		
		/// <summary>
		/// Same steps as add_Disconnected; only the delegate field filled on the new helper
		/// differs.
		/// </summary>
		public void add_VolumeChanged(_IDataStreamEvents_VolumeChangedEventHandler d)
		{
			global::System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IDataStreamEvents_SinkHelper sinkHelper = new _IDataStreamEvents_SinkHelper();
				int pdwCookie;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_VolumeChangedDelegate = d;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				global::System.Threading.Monitor.Exit(this);
			}
		}

		
		public void remove_VolumeChanged(_IDataStreamEvents_VolumeChangedEventHandler d)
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
					_IDataStreamEvents_SinkHelper sinkHelper;
					while (true)
					{
						sinkHelper = (_IDataStreamEvents_SinkHelper)m_aEventSinkHelpers[index];
						// Only helpers created by add_VolumeChanged have this field set.
						if (sinkHelper.m_VolumeChangedDelegate != null && sinkHelper.m_VolumeChangedDelegate.Equals(d))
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

		
		public void add_ConnectionStateChanged(_IDataStreamEvents_ConnectionStateChangedEventHandler d)
		{
			global::System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IDataStreamEvents_SinkHelper sinkHelper = new _IDataStreamEvents_SinkHelper();
				int pdwCookie;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				// The ConnectionStateChanged field is the only one set, which is how
				// remove_ConnectionStateChanged later tells this helper apart.
				sinkHelper.m_ConnectionStateChangedDelegate = d;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				global::System.Threading.Monitor.Exit(this);
			}
		}

		
		public void remove_ConnectionStateChanged(_IDataStreamEvents_ConnectionStateChangedEventHandler d)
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
					_IDataStreamEvents_SinkHelper sinkHelper;
					while (true)
					{
						sinkHelper = (_IDataStreamEvents_SinkHelper)m_aEventSinkHelpers[index];
						if (sinkHelper.m_ConnectionStateChangedDelegate != null && sinkHelper.m_ConnectionStateChangedDelegate.Equals(d))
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

		
		/// <summary>
		/// The container is cast at once, so an object that is not a connection point container
		/// fails here with InvalidCastException. No connection is made until an add_ call.
		/// </summary>
		public _IDataStreamEvents_EventProvider(object container)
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
				// If no subscription is live there is nothing to undo, so calling Dispose twice,
				// or before any add_ call, simply returns.
				if (m_ConnectionPoint != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						_IDataStreamEvents_SinkHelper sinkHelper = (_IDataStreamEvents_SinkHelper)m_aEventSinkHelpers[index];
						// Unadvises each remaining helper by its cookie, whichever event it was
						// added for.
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
