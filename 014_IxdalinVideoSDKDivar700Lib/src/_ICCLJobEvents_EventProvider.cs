namespace Ixdalin.VideoSDK.Divar700Lib {
    using System;
    using System.Runtime.InteropServices;
    using System.Collections;
    using System.Runtime.InteropServices.ComTypes;

    internal sealed partial class _ICCLJobEvents_EventProvider : _ICCLJobEvents_Event, System.IDisposable
    {
        /// <summary>
        /// One sink per successful add, kept in add order. It is null before the first add and
        /// again once the last sink has been removed.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;
        // Connection point container
        private IConnectionPointContainer m_ConnectionPointContainer;

        private void Init()
        {
            IConnectionPoint tmpConnectionPoint;
            // IID of the outgoing event interface whose connection point is requested. The bytes
            // are in the order Guid(byte[]) takes them.
            Guid tmpIID = new System.Guid(new byte[] {0x76, 0x0D, 0xD9, 0xCF, 
                0xC0, 0x3B, 0x7C, 0x4E, 0x9D, 0x44, 0x3A, 0xF1, 
                0x61, 0xE3, 0xC5, 0xBF});
            // If this lookup throws, m_ConnectionPoint stays null, so the next add runs Init
            // again.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID, out tmpConnectionPoint);
            m_ConnectionPoint = tmpConnectionPoint;
            // initialize arraylist
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        // 
        // Wrapper methods for each of the Add methods exposed by _ICCLJobEvents_Event.
        //
        // Look up the connection point and initialize the connectionpointcontainer
        // member if you haven't done so already.  Then Create a sinkhelper, pass in the
        // delegate and add it to our list of sinks.  Insure that events can't be 
        // added or removed to the list while you are doing this.
        public void add_CCLJobEvent (_ICCLJobEvents_CCLJobEventEventHandler handler)
        {
            // A critical section is required in the instance
            // where there are multiple event receivers that 
            // are running in separate threads.  One receiver
            // could be removing itself, as another adds itself
            // which can corrupt the multicast event delegates.
            System.Threading.Monitor.Enter(this);
            try {
                // m_ConnectionPoint serves as the initialized flag: it is null before the first
                // add and after the last remove.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _ICCLJobEvents_SinkHelper tmpSink = new _ICCLJobEvents_SinkHelper();
                int tmpCookie;
                // Advise runs before the sink is stored, so a failed Advise leaves the list
                // unchanged and leaves nothing to unadvise. Each add gets its own sink and cookie,
                // even for a handler that was already added.
                m_ConnectionPoint.Advise(tmpSink, out tmpCookie);
                tmpSink.m_dwCookie = tmpCookie;
                // The cookie is used to unadvise the connection.
                tmpSink.m_CCLJobEventDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSink);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        // 
        // Wrapper methods for each of the Remove methods exposed by _ICCLJobEvents_Event.
        //
        // Look for a sinkhelper that has the same delegate
        // that the caller is passing in and remove it from the list.  
        public void remove_CCLJobEvent (_ICCLJobEvents_CCLJobEventEventHandler handler)
        {
            // A critical section is required in the instance
            // where there are multiple event receivers that 
            // are running in separate threads.  One receiver
            // could be removing itself, as another adds itself
            // which can corrupt the multicast event delegates.
            System.Threading.Monitor.Enter(this);
            try {
                // A sink (and cookie) have been created
                if ((m_aEventSinkHelpers != null)) {
                    int tmpNumEventSinkHelpers = m_aEventSinkHelpers.Count;
                    int x = 0;
                    if ((x < tmpNumEventSinkHelpers)) {
                        do {
                            _ICCLJobEvents_SinkHelper tmpSink = ((_ICCLJobEvents_SinkHelper)(m_aEventSinkHelpers[x]));
                            // Delegate Equals compares target and method, so a new delegate for
                            // the same method matches an earlier one. Only the first match is
                            // removed, so a handler added twice needs two removes.
                            if (tmpSink.m_CCLJobEventDelegate != null && (tmpSink.m_CCLJobEventDelegate.Equals(handler) == true)) {
                                m_aEventSinkHelpers.RemoveAt(x);
                                m_ConnectionPoint.Unadvise(tmpSink.m_dwCookie);
                                // The count was read before RemoveAt, so 1 here means the list is
                                // now empty.
                                if ((tmpNumEventSinkHelpers == 1)) {
                                    // No more cookies or sinks left, should let go of CP
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                // Leaving right after RemoveAt keeps the loop from reading shifted
                                // indices against the stale count.
                                break;
                            }
                            x = (x + 1);
                        }
                        while ((x < tmpNumEventSinkHelpers));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        // Constructor.  No-op except for needing to save off the connectionpoint container.
        public _ICCLJobEvents_EventProvider(object connectionPointContainer)
        {
            // The cast throws if the object is not a connection point container. No connection
            // point is looked up until the first add.
            m_ConnectionPointContainer = ((IConnectionPointContainer)(connectionPointContainer));
        }

        public void Dispose()
        {
            // Calling SuppressFinalize after the direct call keeps the runtime from finalizing
            // this object again.
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
