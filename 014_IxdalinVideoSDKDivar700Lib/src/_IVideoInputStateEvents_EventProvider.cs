/*
 * Exposes VideoInputStateChanged as a .NET event over a COM connection point of the wrapped
 * object. Nothing connects until the first handler is added, which runs Init. Each handler then
 * gets its own advised sink helper, kept with its cookie. When the last one is removed, or Dispose
 * runs, all cookies are unadvised and the connection point is released, and the next add connects
 * again. Every access runs under a lock on the instance.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System;
    using System.Collections;
    using System.Threading;

    internal sealed class _IVideoInputStateEvents_EventProvider : _IVideoInputStateEvents_Event, IDisposable
    {
        /// <summary>
        /// Kept for the object's lifetime, so Init can repeat after a release.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Holds one helper per added handler, and is null whenever m_ConnectionPoint is null.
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
                // A null connection point means nothing is advised, so this is a no-op before the
                // first add or on a second call.
                if (this.m_ConnectionPoint != null)
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        for (int index = 0; index < this.m_aEventSinkHelpers.Count; index++)
                        {
                            _IVideoInputStateEvents_SinkHelper helper = (_IVideoInputStateEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        }
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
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
            // The bytes form the interface ID that FindConnectionPoint is asked for.
            Guid riid = new Guid(new byte[] { 250, 0xd0, 0x22, 90, 0xc4, 0x20, 0x71, 0x43, 0xab, 0xb0, 200, 0x25, 0x92, 0xf3, 0x95, 15 });
            this.m_ConnectionPointContainer.FindConnectionPoint(ref riid, out pCPOut);
            this.m_ConnectionPoint = pCPOut;
            this.m_aEventSinkHelpers = new ArrayList();
        }
        
        public event _IVideoInputStateEvents_VideoInputStateChangedEventHandler VideoInputStateChanged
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
                    // A new helper per add means the same handler added twice is advised twice and
                    // needs two removes.
                    _IVideoInputStateEvents_SinkHelper helper = new _IVideoInputStateEvents_SinkHelper();
                    int cookie;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_VideoInputStateChangedDelegate = value;
                    // The helper is listed only after Advise has succeeded and the cookie and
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
                    if (this.m_aEventSinkHelpers != null)
                    {
                        // Example: adding two handlers gives count 2. The first remove keeps the
                        // connection, and the second sees count 1 and releases it.
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if (0 < count)
                        {
                            do
                            {
                                _IVideoInputStateEvents_SinkHelper helper = (_IVideoInputStateEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                                // Delegate Equals matches on method and target, and the loop stops
                                // at the first match. Removing a handler that was never added
                                // leaves everything unchanged.
                                if ((helper.m_VideoInputStateChangedDelegate != null) && helper.m_VideoInputStateChangedDelegate.Equals(value))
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
        /// The cast throws InvalidCastException if the object does not provide
        /// IConnectionPointContainer. No connection point is requested here.
        /// </summary>
        public _IVideoInputStateEvents_EventProvider(object RCWObject)
        {
            this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)RCWObject;
        }
    }
}
