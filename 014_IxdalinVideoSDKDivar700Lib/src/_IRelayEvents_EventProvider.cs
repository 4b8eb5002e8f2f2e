/*
 * Exposes one .NET event, StateChanged, over a COM connection point of the wrapped object. The
 * first handler added calls Init to find the connection point. Each handler is wrapped in its own
 * sink helper, advised there and listed with its cookie. Removing the last handler, or calling
 * Dispose, unadvises and releases the connection point, and a later add reconnects. A lock on the
 * instance guards the fields.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System;
    using System.Collections;
    using System.Threading;

    internal sealed class _IRelayEvents_EventProvider : _IRelayEvents_Event, IDisposable
    {
        /// <summary>
        /// Never cleared, so Init can find the connection point again after a release.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Null exactly when m_aEventSinkHelpers is null, which is before the first add and after
        /// the last remove or Dispose.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        private ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Unadvises every remaining sink and releases the connection point. SuppressFinalize
        /// keeps the collector from finalizing the object.
        /// </summary>
        public void Dispose()
        {
            Monitor.Enter(this);
            try
            {
                // foreach needs no null check on the list here, because the list is non-null
                // whenever the connection point is. A repeated Dispose does nothing.
                if (this.m_ConnectionPoint != null)
                {
                    foreach (_IRelayEvents_SinkHelper helper in this.m_aEventSinkHelpers)
                    {
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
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
            // The bytes form the interface ID passed as riid to choose the connection point.
            Guid riid = new Guid(new byte[] { 30, 0x4f, 0x54, 0xd7, 0xa4, 0x24, 0xbd, 0x43, 0xa3, 0x37, 0xff, 0x63, 0x4b, 0x3a, 0xe9, 0x6c });
            this.m_ConnectionPointContainer.FindConnectionPoint(ref riid, out pCPOut);
            this.m_ConnectionPoint = pCPOut;
            this.m_aEventSinkHelpers = new ArrayList();
        }
        
        public event _IRelayEvents_StateChangedEventHandler StateChanged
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
                    _IRelayEvents_SinkHelper helper = new _IRelayEvents_SinkHelper();
                    int cookie;
                    // Unadvise needs the cookie returned by Advise. If Advise throws, nothing is
                    // listed and the finally releases the lock.
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_StateChangedDelegate = value;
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
                        // count is taken before RemoveAt. With only one event here, count <= 1
                        // means no StateChanged handler remains.
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if (0 < count)
                        {
                            do
                            {
                                _IRelayEvents_SinkHelper helper = (_IRelayEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                                // Delegate Equals compares method and target. Only the first
                                // matching helper is removed, so a handler added twice needs two
                                // removes.
                                if ((helper.m_StateChangedDelegate != null) && helper.m_StateChangedDelegate.Equals(value))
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
        /// The cast throws InvalidCastException if the object lacks IConnectionPointContainer.
        /// Connecting is left to the first add.
        /// </summary>
        public _IRelayEvents_EventProvider(object RCWObject)
        {
            this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)RCWObject;
        }
    }
}
