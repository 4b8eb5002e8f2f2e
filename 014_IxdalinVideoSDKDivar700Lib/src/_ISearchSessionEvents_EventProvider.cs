/*
 * Bridges subscriptions for six search-session events (Progress, ResultAvailable,
 * TimelineAvailable, TrackAvailable, VcaConfigResultAvailable and DataSizeResultAvailable) onto
 * one COM connection point of the container given to the constructor. Each add_ method calls Init
 * when needed, advises a new sink helper carrying only its own delegate, and records it with its
 * cookie in one list shared by all six events. Each remove_ method unadvises the first helper with
 * an equal delegate of its kind, and releases the connection point when the list becomes empty.
 * Teardown lives in the finalizer; Dispose runs it through reflection and then suppresses
 * finalization.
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
	internal sealed class _ISearchSessionEvents_EventProvider : _ISearchSessionEvents_Event, global::System.IDisposable
	{
		/// <summary>
		/// Kept for the life of the object so that Init can look up the connection point again
		/// after each full teardown.
		/// </summary>
		private IConnectionPointContainer m_ConnectionPointContainer;

		
		/// <summary>
		/// Holds the helpers for all six events together; the total count, not a count per event,
		/// decides when the connection point is released.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;

		
		/// <summary>
		/// Null before the first add_ call and after the last remove_ or teardown; the add_ methods
		/// run Init when they find it null.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;

		
		/// <summary>
		/// Callers hold the instance lock. If FindConnectionPoint throws on a failure HRESULT,
		/// neither field changes, and the add_ call passes the exception on after its finally
		/// releases the lock.
		/// </summary>
		private void Init()
		{
			IConnectionPoint connectionPoint;
			Guid iID = new Guid(new byte[16]
			{
				223,
				182,
				33,
				228,
				237,
				134,
				237,
				71,
				142,
				254,
				84,
				214,
				155,
				250,
				77,
				125
			});
			m_ConnectionPointContainer.FindConnectionPoint(ref iID, out connectionPoint);
			m_ConnectionPoint = connectionPoint;
			m_aEventSinkHelpers = new ArrayList();
		}

		
		public void add_Progress(_ISearchSessionEvents_ProgressEventHandler d)
		{
			// Locks on this, the same object the finalizer and every other add_ and remove_ method
			// lock on, so no thread ever sees the list and the connection point half changed.
			global::System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_ISearchSessionEvents_SinkHelper sinkHelper = new _ISearchSessionEvents_SinkHelper();
				int pdwCookie;
				// If Advise throws, the helper is not stored and the lock is still released. On
				// success, the returned cookie is kept for Unadvise.
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_ProgressDelegate = d;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				global::System.Threading.Monitor.Exit(this);
			}
		}

		
		public void remove_Progress(_ISearchSessionEvents_ProgressEventHandler d)
		{
			global::System.Threading.Monitor.Enter(this);
			try
			{
				// A null list means there is no live subscription, so there is nothing to remove.
				if (m_aEventSinkHelpers == null)
				{
					return;
				}
				int count = m_aEventSinkHelpers.Count;
				int index = 0;
				if (0 < count)
				{
					_ISearchSessionEvents_SinkHelper sinkHelper;
					while (true)
					{
						sinkHelper = (_ISearchSessionEvents_SinkHelper)m_aEventSinkHelpers[index];
						// Helpers made by the other five add_ methods leave this field null and
						// are passed over.
						if (sinkHelper.m_ProgressDelegate != null && sinkHelper.m_ProgressDelegate.Equals(d))
						{
							break;
						}
						// Running off the end without a match returns and leaves everything as it
						// was. Example: with 2 helpers, index goes 0, 1, then 2, and the loop
						// returns.
						if (++index >= count)
						{
							return;
						}
					}
					m_aEventSinkHelpers.RemoveAt(index);
					m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
					// count is read before RemoveAt. Example: with one Progress helper and one
					// ResultAvailable helper, removing Progress sees count 2 and keeps the
					// connection point; removing ResultAvailable afterwards sees count 1 and
					// releases it.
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
		/// Same pattern as add_Progress, filling only the ResultAvailable field of the new helper.
		/// </summary>
		public void add_ResultAvailable(_ISearchSessionEvents_ResultAvailableEventHandler d)
		{
			global::System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_ISearchSessionEvents_SinkHelper sinkHelper = new _ISearchSessionEvents_SinkHelper();
				int pdwCookie;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_ResultAvailableDelegate = d;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				global::System.Threading.Monitor.Exit(this);
			}
		}

		
		public void remove_ResultAvailable(_ISearchSessionEvents_ResultAvailableEventHandler d)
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
					_ISearchSessionEvents_SinkHelper sinkHelper;
					while (true)
					{
						sinkHelper = (_ISearchSessionEvents_SinkHelper)m_aEventSinkHelpers[index];
						// Delegate equality, not reference identity, picks the helper, so a new
						// delegate built from the same method and target still removes the
						// subscription.
						if (sinkHelper.m_ResultAvailableDelegate != null && sinkHelper.m_ResultAvailableDelegate.Equals(d))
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

		
		public void add_TimelineAvailable(_ISearchSessionEvents_TimelineAvailableEventHandler d)
		{
			global::System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_ISearchSessionEvents_SinkHelper sinkHelper = new _ISearchSessionEvents_SinkHelper();
				int pdwCookie;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				// Only this field is set, so remove_TimelineAvailable finds this helper and the
				// other remove_ methods skip it.
				sinkHelper.m_TimelineAvailableDelegate = d;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				global::System.Threading.Monitor.Exit(this);
			}
		}

		
		public void remove_TimelineAvailable(_ISearchSessionEvents_TimelineAvailableEventHandler d)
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
					_ISearchSessionEvents_SinkHelper sinkHelper;
					while (true)
					{
						sinkHelper = (_ISearchSessionEvents_SinkHelper)m_aEventSinkHelpers[index];
						if (sinkHelper.m_TimelineAvailableDelegate != null && sinkHelper.m_TimelineAvailableDelegate.Equals(d))
						{
							break;
						}
						if (++index >= count)
						{
							return;
						}
					}
					// The helper leaves the list before Unadvise is called, so if Unadvise throws,
					// the list no longer refers to it.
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

		
		public void add_TrackAvailable(_ISearchSessionEvents_TrackAvailableEventHandler d)
		{
			global::System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_ISearchSessionEvents_SinkHelper sinkHelper = new _ISearchSessionEvents_SinkHelper();
				int pdwCookie;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				// Adding the same TrackAvailable handler twice stores two helpers with different
				// cookies; each remove_TrackAvailable call drops one.
				sinkHelper.m_TrackAvailableDelegate = d;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				global::System.Threading.Monitor.Exit(this);
			}
		}

		
		public void remove_TrackAvailable(_ISearchSessionEvents_TrackAvailableEventHandler d)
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
					_ISearchSessionEvents_SinkHelper sinkHelper;
					while (true)
					{
						sinkHelper = (_ISearchSessionEvents_SinkHelper)m_aEventSinkHelpers[index];
						if (sinkHelper.m_TrackAvailableDelegate != null && sinkHelper.m_TrackAvailableDelegate.Equals(d))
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

		
		public void add_VcaConfigResultAvailable(_ISearchSessionEvents_VcaConfigResultAvailableEventHandler d)
		{
			global::System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_ISearchSessionEvents_SinkHelper sinkHelper = new _ISearchSessionEvents_SinkHelper();
				int pdwCookie;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				// All six events go through this one connection point, so a subscription here
				// keeps it alive for the others as well.
				sinkHelper.m_VcaConfigResultAvailableDelegate = d;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				global::System.Threading.Monitor.Exit(this);
			}
		}

		
		public void remove_VcaConfigResultAvailable(_ISearchSessionEvents_VcaConfigResultAvailableEventHandler d)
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
					_ISearchSessionEvents_SinkHelper sinkHelper;
					while (true)
					{
						sinkHelper = (_ISearchSessionEvents_SinkHelper)m_aEventSinkHelpers[index];
						if (sinkHelper.m_VcaConfigResultAvailableDelegate != null && sinkHelper.m_VcaConfigResultAvailableDelegate.Equals(d))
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
					// Whichever event removes the final helper releases the connection point for
					// all six; the next add_ call of any kind runs Init again.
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

		
		public void add_DataSizeResultAvailable(_ISearchSessionEvents_DataSizeResultAvailableEventHandler d)
		{
			global::System.Threading.Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_ISearchSessionEvents_SinkHelper sinkHelper = new _ISearchSessionEvents_SinkHelper();
				int pdwCookie;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				// Same sequence as the other add_ methods: Init if needed, then Advise, cookie,
				// delegate, list.
				sinkHelper.m_DataSizeResultAvailableDelegate = d;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				global::System.Threading.Monitor.Exit(this);
			}
		}

		
		public void remove_DataSizeResultAvailable(_ISearchSessionEvents_DataSizeResultAvailableEventHandler d)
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
					_ISearchSessionEvents_SinkHelper sinkHelper;
					while (true)
					{
						sinkHelper = (_ISearchSessionEvents_SinkHelper)m_aEventSinkHelpers[index];
						if (sinkHelper.m_DataSizeResultAvailableDelegate != null && sinkHelper.m_DataSizeResultAvailableDelegate.Equals(d))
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
						// After the release both fields are null, which puts the object back in
						// the state it had before the first subscription.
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
		/// Only stores the container; no COM call is made until the first add_ call.
		/// </summary>
		public _ISearchSessionEvents_EventProvider(object container)
		{
			m_ConnectionPointContainer = (IConnectionPointContainer)container;
		}

		
		/// <summary>
		/// Unadvises every listed helper and releases the connection point while holding the
		/// instance lock. It runs either from the GC or through Dispose. Exceptions thrown during
		/// this teardown are caught and discarded rather than leaving the finalizer.
		/// </summary>
		~_ISearchSessionEvents_EventProvider()
		{
			global::System.Threading.Monitor.Enter(this);
			try
			{
				// With no live subscription there is nothing to undo, so running this a second
				// time does nothing.
				if (m_ConnectionPoint != null)
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						_ISearchSessionEvents_SinkHelper sinkHelper = (_ISearchSessionEvents_SinkHelper)m_aEventSinkHelpers[index];
						// Each cookie is the one Advise returned for that helper in its add_
						// method.
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
					}
					Marshal.ReleaseComObject(m_ConnectionPoint);
					m_ConnectionPoint = null;
					m_aEventSinkHelpers = null;
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				global::System.Threading.Monitor.Exit(this);
			}
		}

		
		public void Dispose()
		{
			// Reflection gets Object.Finalize, and Invoke dispatches virtually, so the finalizer
			// body above runs now on the calling thread.
			typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
			// Stops the GC from running the same teardown a second time later.
			global::System.GC.SuppressFinalize(this);
		}
	}
}
