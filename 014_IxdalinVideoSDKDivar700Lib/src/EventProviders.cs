/*
 * Three providers turn COM connection-point events into .NET handler subscriptions, one each for
 * CCL responses, text messages and video output name updates. Each holds a connection point
 * container, and the first handler added looks up the connection point by its event-interface
 * GUID. Every add advises a new sink helper and stores the returned cookie with the handler.
 * Removing a handler unadvises the first matching helper, and removing the last releases the
 * connection point so the next add looks it up again. Add and remove lock on the provider
 * instance, and the three classes differ in GUID, sink helper type and delegate field.
 */
namespace Ixdalin.VideoSDK.Divar700Lib {
  using System;
  using System.Runtime.InteropServices;
  using System.Runtime.InteropServices.ComTypes;
  using System.Collections;

  internal sealed partial class _ICclEvents_EventProvider : _ICclEvents_Event, IDisposable {
    /// <summary>
    /// Set by the constructor; Init asks it for the connection point.
    /// </summary>
    private IConnectionPointContainer m_ConnectionPointContainer;
    /// <summary>
    /// One sink helper per added handler, in add order; null before the first add and again after
    /// the last remove.
    /// </summary>
    private ArrayList m_aEventSinkHelpers;
    /// <summary>
    /// A null value tells add to run Init, either on first use or after the last handler released
    /// it.
    /// </summary>
    private IConnectionPoint m_ConnectionPoint;

    /// <summary>
    /// Looks up the connection point for this GUID and starts an empty helper list, so a lookup
    /// after a release begins from scratch.
    /// </summary>
    private void Init() {
      IConnectionPoint connectionPoint;
      Guid eventsGuid = new Guid("CFC8B958-BA2C-42A4-B5B4-7350F71A981E");
      m_ConnectionPointContainer.FindConnectionPoint(ref eventsGuid, out connectionPoint);
      m_ConnectionPoint = connectionPoint;
      m_aEventSinkHelpers = new ArrayList();
    }

    /// <summary>
    /// Every call advises a fresh helper, so adding the same handler twice makes two subscriptions
    /// and the handler runs twice per event.
    /// </summary>
    public void add_CCLResponse(_ICclEvents_CCLResponseEventHandler handler) {
      lock (this) {
        if (m_ConnectionPoint == null) {
          Init();
        }
        _ICclEvents_SinkHelper sinkHelper = new _ICclEvents_SinkHelper();
        int cookie = 0;
        m_ConnectionPoint.Advise(sinkHelper, out cookie);
        // The cookie is what remove later passes to Unadvise to detach exactly this helper.
        sinkHelper.m_dwCookie = cookie;
        sinkHelper.m_CCLResponseDelegate = handler;
        m_aEventSinkHelpers.Add(sinkHelper);
      }
    }

    /// <summary>
    /// Matches by delegate equality and detaches only the first matching helper; if nothing is
    /// advised or nothing matches, nothing changes.
    /// </summary>
    public void remove_CCLResponse(_ICclEvents_CCLResponseEventHandler handler) {
      lock (this) {
        if (m_aEventSinkHelpers == null) {
          return;
        }
        int count = m_aEventSinkHelpers.Count;
        for (int index = 0; index < count; index++) {
          _ICclEvents_SinkHelper sinkHelper = (_ICclEvents_SinkHelper)m_aEventSinkHelpers[index];
          if (sinkHelper.m_CCLResponseDelegate != null && sinkHelper.m_CCLResponseDelegate.Equals(handler)) {
            m_aEventSinkHelpers.RemoveAt(index);
            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
            // count is the size before RemoveAt: with one helper, count is 1, the list is now
            // empty, and the connection point is released and both fields nulled.
            if (count <= 1) {
              Marshal.ReleaseComObject(m_ConnectionPoint);
              m_ConnectionPoint = null;
              m_aEventSinkHelpers = null;
            }
            // Stopping also matters because the list has shrunk while count keeps the old size, so
            // further indexes could run past the end.
            break;
          }
        }
      }
    }

    /// <summary>
    /// The cast throws if the object lacks IConnectionPointContainer; no lookup happens until the
    /// first add.
    /// </summary>
    public _ICclEvents_EventProvider(object container) {
      m_ConnectionPointContainer = (IConnectionPointContainer)container;
    }

    public void Dispose() {
      // Suppressing finalization after this cleanup keeps the garbage collector from running the
      // finalizer for this object.
      Finalize();
      GC.SuppressFinalize(this);
    }
  }

  internal sealed partial class _ITextEvents_EventProvider : _ITextEvents_Event, IDisposable {
    private IConnectionPointContainer m_ConnectionPointContainer;
    private ArrayList m_aEventSinkHelpers;
    private IConnectionPoint m_ConnectionPoint;

    /// <summary>
    /// Same lookup as the CCL provider, for the text event interface GUID.
    /// </summary>
    private void Init() {
      IConnectionPoint connectionPoint;
      Guid eventsGuid = new Guid("B31F1D1A-40AC-44CA-9E95-CBFFA64153B8");
      m_ConnectionPointContainer.FindConnectionPoint(ref eventsGuid, out connectionPoint);
      m_ConnectionPoint = connectionPoint;
      m_aEventSinkHelpers = new ArrayList();
    }

    /// <summary>
    /// Each call is a separate subscription with its own cookie, as in the CCL provider.
    /// </summary>
    public void add_TextMessage(_ITextEvents_TextMessageEventHandler handler) {
      lock (this) {
        if (m_ConnectionPoint == null) {
          Init();
        }
        _ITextEvents_SinkHelper sinkHelper = new _ITextEvents_SinkHelper();
        int cookie = 0;
        m_ConnectionPoint.Advise(sinkHelper, out cookie);
        sinkHelper.m_dwCookie = cookie;
        sinkHelper.m_TextMessageDelegate = handler;
        m_aEventSinkHelpers.Add(sinkHelper);
      }
    }

    public void remove_TextMessage(_ITextEvents_TextMessageEventHandler handler) {
      lock (this) {
        if (m_aEventSinkHelpers == null) {
          return;
        }
        int count = m_aEventSinkHelpers.Count;
        for (int index = 0; index < count; index++) {
          _ITextEvents_SinkHelper sinkHelper = (_ITextEvents_SinkHelper)m_aEventSinkHelpers[index];
          if (sinkHelper.m_TextMessageDelegate != null && sinkHelper.m_TextMessageDelegate.Equals(handler)) {
            m_aEventSinkHelpers.RemoveAt(index);
            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
            // As before, count is the pre-removal size, so this runs when the last helper was just
            // removed.
            if (count <= 1) {
              Marshal.ReleaseComObject(m_ConnectionPoint);
              m_ConnectionPoint = null;
              m_aEventSinkHelpers = null;
            }
            break;
          }
        }
      }
    }

    public _ITextEvents_EventProvider(object container) {
      m_ConnectionPointContainer = (IConnectionPointContainer)container;
    }

    public void Dispose() {
      Finalize();
      GC.SuppressFinalize(this);
    }
  }

  internal sealed partial class _IVideoOutputEvents_EventProvider : _IVideoOutputEvents_Event, IDisposable {
    private IConnectionPointContainer m_ConnectionPointContainer;
    private ArrayList m_aEventSinkHelpers;
    private IConnectionPoint m_ConnectionPoint;

    /// <summary>
    /// Same lookup, for the video output event interface GUID.
    /// </summary>
    private void Init() {
      IConnectionPoint connectionPoint;
      Guid eventsGuid = new Guid("3ED34221-983F-44CE-A0CE-6A0274360948");
      m_ConnectionPointContainer.FindConnectionPoint(ref eventsGuid, out connectionPoint);
      m_ConnectionPoint = connectionPoint;
      m_aEventSinkHelpers = new ArrayList();
    }

    public void add_NameUpdated(_IVideoOutputEvents_NameUpdatedEventHandler handler) {
      lock (this) {
        if (m_ConnectionPoint == null) {
          Init();
        }
        _IVideoOutputEvents_SinkHelper sinkHelper = new _IVideoOutputEvents_SinkHelper();
        int cookie = 0;
        m_ConnectionPoint.Advise(sinkHelper, out cookie);
        sinkHelper.m_dwCookie = cookie;
        sinkHelper.m_NameUpdatedDelegate = handler;
        m_aEventSinkHelpers.Add(sinkHelper);
      }
    }

    /// <summary>
    /// First match only; when the last helper goes, the next add runs Init again.
    /// </summary>
    public void remove_NameUpdated(_IVideoOutputEvents_NameUpdatedEventHandler handler) {
      lock (this) {
        if (m_aEventSinkHelpers == null) {
          return;
        }
        int count = m_aEventSinkHelpers.Count;
        for (int index = 0; index < count; index++) {
          _IVideoOutputEvents_SinkHelper sinkHelper = (_IVideoOutputEvents_SinkHelper)m_aEventSinkHelpers[index];
          if (sinkHelper.m_NameUpdatedDelegate != null && sinkHelper.m_NameUpdatedDelegate.Equals(handler)) {
            m_aEventSinkHelpers.RemoveAt(index);
            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
            if (count <= 1) {
              Marshal.ReleaseComObject(m_ConnectionPoint);
              m_ConnectionPoint = null;
              m_aEventSinkHelpers = null;
            }
            break;
          }
        }
      }
    }

    public _IVideoOutputEvents_EventProvider(object container) {
      m_ConnectionPointContainer = (IConnectionPointContainer)container;
    }

    public void Dispose() {
      Finalize();
      GC.SuppressFinalize(this);
    }
  }
}
