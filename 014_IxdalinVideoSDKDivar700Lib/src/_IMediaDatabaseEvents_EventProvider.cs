/*
 * Exposes Progress and Info as .NET events over one COM connection point, found through the
 * wrapped object's IConnectionPointContainer. Nothing is connected until the first handler is
 * added, which calls Init. Each handler then gets its own advised sink helper, kept in a list
 * shared by both events. Removing the last helper, or calling Dispose, unadvises everything and
 * releases the connection point, and a later add repeats Init. All access to the shared fields
 * happens under a lock on the instance.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System;
    using System.Collections;
    using System.Threading;

    internal sealed class _IMediaDatabaseEvents_EventProvider : _IMediaDatabaseEvents_Event, IDisposable
    {
        /// <summary>
        /// Kept for the object's lifetime, so Init can run again after the connection point has
        /// been released.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Null before the first add, and null again after the last remove or Dispose.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Holds one helper per added handler for either event, and is null whenever
        /// m_ConnectionPoint is null.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Unadvises every attached sink and releases the connection point. SuppressFinalize avoids
        /// a second run by the collector.
        /// </summary>
        public void Dispose()
        {
            Monitor.Enter(this);
            try
            {
                // A null connection point means nothing is advised, so repeated Dispose calls do
                // nothing.
                if (this.m_ConnectionPoint != null)
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        // Count is read on each pass, but the list does not change inside the
                        // loop, so each helper's cookie is unadvised once.
                        for (int index = 0; index < this.m_aEventSinkHelpers.Count; index++)
                        {
                            _IMediaDatabaseEvents_SinkHelper helper = (_IMediaDatabaseEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        }
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    // After this a new handler still works, because add sees the null connection
                    // point and calls Init.
                    this.m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
            GC.SuppressFinalize(this);
        }

        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pCPOut;
            // The bytes form the interface ID passed as riid, which selects the connection point
            // that FindConnectionPoint returns.
            Guid riid = new Guid(new byte[] { 188, 0xf4, 70, 0x12, 0x8d, 120, 0x37, 70, 0xa6, 0xe2, 0xaa, 0x62, 0x49, 0xe0, 0x38, 0x9c });
            this.m_ConnectionPointContainer.FindConnectionPoint(ref riid, out pCPOut);
            this.m_ConnectionPoint = pCPOut;
            this.m_aEventSinkHelpers = new ArrayList();
        }
        
        public event _IMediaDatabaseEvents_ProgressEventHandler Progress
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
                    // Each handler gets its own helper and advise cookie, so adding the same
                    // handler twice needs two removes.
                    _IMediaDatabaseEvents_SinkHelper helper = new _IMediaDatabaseEvents_SinkHelper();
                    int cookie;
                    // If Advise throws, the helper is not listed and the finally still releases
                    // the lock.
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_ProgressDelegate = value;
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
                        // count is read before RemoveAt, so count <= 1 means the helper being
                        // removed was the only one left for either event.
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if (0 < count)
                        {
                            do
                            {
                                _IMediaDatabaseEvents_SinkHelper helper = (_IMediaDatabaseEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                                // Helpers without a Progress handler fail the null check. Delegate
                                // Equals matches on target and method, and the loop stops at the
                                // first match.
                                if ((helper.m_ProgressDelegate != null) && helper.m_ProgressDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if (count <= 1)
                                    {
                                        // Example: with one Progress helper and one Info helper,
                                        // removing the Progress handler sees count 2 and keeps the
                                        // connection point. Removing the Info handler afterwards
                                        // sees count 1 and releases it.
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
        /// Same add and remove pattern as Progress, keyed on the helper's Info delegate field.
        /// </summary>
        public event _IMediaDatabaseEvents_InfoEventHandler Info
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
                    _IMediaDatabaseEvents_SinkHelper helper = new _IMediaDatabaseEvents_SinkHelper();
                    int cookie;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_InfoDelegate = value;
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
                                _IMediaDatabaseEvents_SinkHelper helper = (_IMediaDatabaseEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                                if ((helper.m_InfoDelegate != null) && helper.m_InfoDelegate.Equals(value))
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
        /// The cast queries the wrapped object for IConnectionPointContainer and throws
        /// InvalidCastException if it is not supported.
        /// </summary>
        public _IMediaDatabaseEvents_EventProvider(object RCWObject)
        {
            this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)RCWObject;
        }
    }
}
