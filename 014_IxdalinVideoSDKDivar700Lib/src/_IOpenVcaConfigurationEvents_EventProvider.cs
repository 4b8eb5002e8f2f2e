namespace Ixdalin.VideoSDK.Divar700Lib {
    using System;
    using System.Runtime.InteropServices;
    using System.Collections;
    using System.Runtime.InteropServices.ComTypes;

    internal sealed partial class _IOpenVcaConfigurationEvents_EventProvider : _IOpenVcaConfigurationEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Shared by both events of this interface. It becomes null only when neither event has a
        /// handler left.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// One connection point serves both events. It is released only when the shared list
        /// empties.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        // Connection point container
        private IConnectionPointContainer m_ConnectionPointContainer;

        private void Init()
        {
            IConnectionPoint tmpConnectionPoint;
            // IID of the outgoing event interface requested from the container. The bytes are in
            // Guid(byte[]) order.
            Guid tmpIID = new System.Guid(new byte[] {0x1A, 0xCE, 0xCB, 0xFE, 
                0x4A, 0xD0, 0xA5, 0x49, 0x8C, 0x0C, 0xFB, 0x5F, 
                0x6B, 0xB7, 0x72, 0xA0});
            // A throwing lookup leaves m_ConnectionPoint null, so either add retries Init.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID, out tmpConnectionPoint);
            m_ConnectionPoint = tmpConnectionPoint;
            // initialize arraylist
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        // 
        // Wrapper methods for each of the Add methods exposed by _IOpenVcaConfigurationEvents_Event.
        //
        // Look up the connection point and initialize the connectionpointcontainer
        // member if you haven't done so already.  Then Create a sinkhelper, pass in the
        // delegate and add it to our list of sinks.  Insure that events can't be 
        // added or removed to the list while you are doing this.
        public void add_VcaConfigState (_IOpenVcaConfigurationEvents_VcaConfigStateEventHandler handler)
        {
            // A critical section is required in the instance
            // where there are multiple event receivers that 
            // are running in separate threads.  One receiver
            // could be removing itself, as another adds itself
            // which can corrupt the multicast event delegates.
            System.Threading.Monitor.Enter(this);
            try {
                // The first add of either event performs the lookup, and later adds reuse it.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IOpenVcaConfigurationEvents_SinkHelper tmpSink = new _IOpenVcaConfigurationEvents_SinkHelper();
                int tmpCookie;
                // The sink is advised separately and holds only the VcaConfigState delegate. A
                // failed Advise leaves the list as it was.
                m_ConnectionPoint.Advise(tmpSink, out tmpCookie);
                tmpSink.m_dwCookie = tmpCookie;
                // The cookie is used to unadvise the connection.
                tmpSink.m_VcaConfigStateDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSink);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        // 
        // Wrapper methods for each of the Remove methods exposed by _IOpenVcaConfigurationEvents_Event.
        //
        // Look for a sinkhelper that has the same delegate
        // that the caller is passing in and remove it from the list.  
        public void remove_VcaConfigState (_IOpenVcaConfigurationEvents_VcaConfigStateEventHandler handler)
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
                            _IOpenVcaConfigurationEvents_SinkHelper tmpSink = ((_IOpenVcaConfigurationEvents_SinkHelper)(m_aEventSinkHelpers[x]));
                            // Sinks made for VcaConfigDownloadedInfo never hold this delegate and
                            // are skipped. Only the first equal delegate is removed.
                            if (tmpSink.m_VcaConfigStateDelegate != null && (tmpSink.m_VcaConfigStateDelegate.Equals(handler) == true)) {
                                m_aEventSinkHelpers.RemoveAt(x);
                                m_ConnectionPoint.Unadvise(tmpSink.m_dwCookie);
                                // The count was read before RemoveAt, so 1 means no sinks of
                                // either event remain.
                                if ((tmpNumEventSinkHelpers == 1)) {
                                    // No more cookies or sinks left, should let go of CP
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    // The next add of either event then runs Init again with a new
                                    // list.
                                    m_aEventSinkHelpers = null;
                                }
                                // Stopping right after RemoveAt keeps the stale count from
                                // indexing past the shrunken list.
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

        // 
        // Wrapper methods for each of the Add methods exposed by _IOpenVcaConfigurationEvents_Event.
        //
        // Look up the connection point and initialize the connectionpointcontainer
        // member if you haven't done so already.  Then Create a sinkhelper, pass in the
        // delegate and add it to our list of sinks.  Insure that events can't be 
        // added or removed to the list while you are doing this.
        public void add_VcaConfigDownloadedInfo (_IOpenVcaConfigurationEvents_VcaConfigDownloadedInfoEventHandler handler)
        {
            // A critical section is required in the instance
            // where there are multiple event receivers that 
            // are running in separate threads.  One receiver
            // could be removing itself, as another adds itself
            // which can corrupt the multicast event delegates.
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IOpenVcaConfigurationEvents_SinkHelper tmpSink = new _IOpenVcaConfigurationEvents_SinkHelper();
                int tmpCookie;
                // The sink enters the list only after Advise succeeds. Adding the same handler
                // twice makes two sinks.
                m_ConnectionPoint.Advise(tmpSink, out tmpCookie);
                tmpSink.m_dwCookie = tmpCookie;
                // The cookie is used to unadvise the connection.
                tmpSink.m_VcaConfigDownloadedInfoDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSink);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        // 
        // Wrapper methods for each of the Remove methods exposed by _IOpenVcaConfigurationEvents_Event.
        //
        // Look for a sinkhelper that has the same delegate
        // that the caller is passing in and remove it from the list.  
        public void remove_VcaConfigDownloadedInfo (_IOpenVcaConfigurationEvents_VcaConfigDownloadedInfoEventHandler handler)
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
                            _IOpenVcaConfigurationEvents_SinkHelper tmpSink = ((_IOpenVcaConfigurationEvents_SinkHelper)(m_aEventSinkHelpers[x]));
                            // Only sinks from add_VcaConfigDownloadedInfo carry this delegate. One
                            // call removes at most one sink.
                            if (tmpSink.m_VcaConfigDownloadedInfoDelegate != null && (tmpSink.m_VcaConfigDownloadedInfoDelegate.Equals(handler) == true)) {
                                m_aEventSinkHelpers.RemoveAt(x);
                                m_ConnectionPoint.Unadvise(tmpSink.m_dwCookie);
                                // A count of 1 here spans both events, so the connection point is
                                // released only with the final sink.
                                if ((tmpNumEventSinkHelpers == 1)) {
                                    // No more cookies or sinks left, should let go of CP
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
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
        public _IOpenVcaConfigurationEvents_EventProvider(object connectionPointContainer)
        {
            // The cast throws for an object without IConnectionPointContainer. The lookup waits
            // until the first add.
            m_ConnectionPointContainer = ((IConnectionPointContainer)(connectionPointContainer));
        }

        public void Dispose()
        {
            // SuppressFinalize after the direct call keeps the runtime from finalizing this object
            // again.
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
