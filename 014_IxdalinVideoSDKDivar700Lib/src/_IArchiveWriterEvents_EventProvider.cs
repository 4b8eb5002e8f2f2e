/*
 * Exposes three .NET events on top of one COM connection point that the wrapped object provides
 * through IConnectionPointContainer. The constructor only stores the container. The first handler
 * added to any event calls Init, which looks up the connection point and starts the helper list.
 * Each added handler gets its own sink helper, which is advised on the connection point and kept
 * in one list shared by all three events. Removing the last helper, or calling Dispose, unadvises
 * and releases the connection point, and a later add looks it up again. Every add, remove and
 * Dispose runs under a lock on the instance.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System;
    using System.Collections;
    using System.Threading;

    internal sealed class _IArchiveWriterEvents_EventProvider : _IArchiveWriterEvents_Event, IDisposable
    {
        /// <summary>
        /// Set once by the constructor and never cleared, so the connection point can be looked up
        /// again after it has been released.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Null until the first add, and null again after the last remove or Dispose. It is null
        /// exactly when m_aEventSinkHelpers is null, because Init sets both and every release
        /// clears both.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Holds one entry per added handler across all three events. Each entry keeps its own
        /// advise cookie, and only the delegate field for its own event is set here.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Unadvises every attached sink helper and releases the shared connection point.
        /// GC.SuppressFinalize afterwards follows the usual dispose pattern.
        /// </summary>
        public void Dispose()
        {
            Monitor.Enter(this);
            try
            {
                // With no connection point, nothing is advised. So Dispose before any handler was
                // added, or a second Dispose, does nothing.
                if (this.m_ConnectionPoint != null)
                {
                    // The list needs no null check here, because it is non-null whenever the
                    // connection point is.
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _IArchiveWriterEvents_SinkHelper helper = (_IArchiveWriterEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                        // Each helper was advised separately, so each cookie is unadvised before
                        // the shared connection point is released.
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    // The container field stays set, so a handler added after Dispose makes Init
                    // look up the connection point again.
                    this.m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Called only from the add accessors, under the lock, when no connection point is held. It
        /// requests the connection point for riid and starts an empty helper list.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pCPOut;
            // The 16 bytes form the interface ID passed to FindConnectionPoint, which selects the
            // outgoing interface whose connection point is returned.
            Guid riid = new Guid(new byte[] { 210, 0xc2, 0xc1, 0xef, 0x23, 0xc4, 0x9d, 0x4a, 140, 0xa2, 0xea, 0x1a, 0x69, 230, 0x87, 0x75 });
            this.m_ConnectionPointContainer.FindConnectionPoint(ref riid, out pCPOut);
            this.m_ConnectionPoint = pCPOut;
            this.m_aEventSinkHelpers = new ArrayList();
        }
        
        public event _IArchiveWriterEvents_RecordingProgressEventHandler RecordingProgress
        {
            // Adding the same handler twice advises two separate helpers, and each one needs its
            // own remove.
            add
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }
                    // A fresh helper per handler keeps every subscription on its own cookie, so
                    // one can be unadvised without touching the others.
                    _IArchiveWriterEvents_SinkHelper helper = new _IArchiveWriterEvents_SinkHelper();
                    int cookie;
                    // Advise hands the helper to the COM object as an event sink and returns the
                    // cookie that Unadvise needs later. If Advise throws, the helper is never
                    // listed and the finally still releases the lock.
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_RecordingProgressDelegate = value;
                    // The helper is listed only after Advise has succeeded and its cookie and
                    // delegate are stored.
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
            remove
            {
                Monitor.Enter(this);
                try
                {
                    // A null list means nothing is advised, so removing a handler after Dispose,
                    // or before any add, does nothing.
                    if (this.m_aEventSinkHelpers != null)
                    {
                        // count is read before RemoveAt, so count <= 1 below means the list held
                        // only the helper just removed.
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if (0 < count)
                        {
                            do
                            {
                                _IArchiveWriterEvents_SinkHelper helper = (_IArchiveWriterEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                                // The null check skips helpers that carry no RecordingProgress
                                // handler. Delegate Equals compares target and method, and only
                                // the first match is taken.
                                if ((helper.m_RecordingProgressDelegate != null) && helper.m_RecordingProgressDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    // Example: with helpers [A for RecordingProgress, B for
                                    // SizeEstimation], removing A's handler sees count 2, so the
                                    // connection point stays for B. Removing B's handler next sees
                                    // count 1 and releases it.
                                    if (count <= 1)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    // One call removes one subscription, matching one add.
                                    break;
                                }
                                index++;
                            }
                            while (index < count);
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Works like RecordingProgress, but stores the handler in the helper's EstimationProgress
        /// field and matches on that field when removing.
        /// </summary>
        public event _IArchiveWriterEvents_EstimationProgressEventHandler EstimationProgress
        {
            add
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }
                    _IArchiveWriterEvents_SinkHelper helper = new _IArchiveWriterEvents_SinkHelper();
                    int cookie;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_EstimationProgressDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
            remove
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if (0 < count)
                        {
                            do
                            {
                                _IArchiveWriterEvents_SinkHelper helper = (_IArchiveWriterEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                                if ((helper.m_EstimationProgressDelegate != null) && helper.m_EstimationProgressDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if (count <= 1)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                            }
                            while (index < count);
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Same pattern again, keyed on the helper's SizeEstimation delegate field.
        /// </summary>
        public event _IArchiveWriterEvents_SizeEstimationEventHandler SizeEstimation
        {
            add
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }
                    _IArchiveWriterEvents_SinkHelper helper = new _IArchiveWriterEvents_SinkHelper();
                    int cookie;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_SizeEstimationDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
            remove
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if (0 < count)
                        {
                            do
                            {
                                _IArchiveWriterEvents_SinkHelper helper = (_IArchiveWriterEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                                if ((helper.m_SizeEstimationDelegate != null) && helper.m_SizeEstimationDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if (count <= 1)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                            }
                            while (index < count);
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// The cast throws InvalidCastException if the object does not support
        /// IConnectionPointContainer. No connection point is looked up until a handler is added.
        /// </summary>
        public _IArchiveWriterEvents_EventProvider(object RCWObject)
        {
            this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)RCWObject;
        }
    }
}
