namespace Ixdalin.VideoSDK.Divar700Lib {
    using System;
    using System.Runtime.InteropServices;
    using System.Collections;
    using System.Runtime.InteropServices.ComTypes;

    internal sealed partial class _IAlarmInputEvents_EventProvider : _IAlarmInputEvents_Event, System.IDisposable
    {
        /// <summary>
        /// One entry per successful add, in add order. It is null before the first add and after
        /// the last remove.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;
        // Connection point container
        private IConnectionPointContainer m_ConnectionPointContainer;

        private void Init()
        {
            IConnectionPoint tmpConnectionPoint;
            // IID of the outgoing event interface used for FindConnectionPoint. The bytes are in
            // the order Guid(byte[]) reads them.
            Guid tmpIID = new System.Guid(new byte[] {0x95, 0x07, 0x47, 0x42, 
                0x31, 0xDF, 0xA7, 0x43, 0x8D, 0x84, 0xB4, 0xCD, 
                0x08, 0x67, 0xED, 0xD0});
            // If the lookup throws, m_ConnectionPoint stays null and a later add runs Init again.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID, out tmpConnectionPoint);
            m_ConnectionPoint = tmpConnectionPoint;
            // initialize arraylist
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        // 
        // Wrapper methods for each of the Add methods exposed by _IAlarmInputEvents_Event.
        //
        // Look up the connection point and initialize the connectionpointcontainer
        // member if you haven't done so already.  Then Create a sinkhelper, pass in the
        // delegate and add it to our list of sinks.  Insure that events can't be 
        // added or removed to the list while you are doing this.
        public void add_StateChanged (_IAlarmInputEvents_StateChangedEventHandler handler)
        {
            // A critical section is required in the instance
            // where there are multiple event receivers that 
            // are running in separate threads.  One receiver
            // could be removing itself, as another adds itself
            // which can corrupt the multicast event delegates.
            System.Threading.Monitor.Enter(this);
            try {
                // A null connection point means no sink is advised at the moment.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IAlarmInputEvents_SinkHelper tmpSink = new _IAlarmInputEvents_SinkHelper();
                int tmpCookie;
                // Advise must succeed before the sink is stored, so every entry has a cookie. A
                // duplicate handler gets its own sink and cookie.
                m_ConnectionPoint.Advise(tmpSink, out tmpCookie);
                tmpSink.m_dwCookie = tmpCookie;
                // The cookie is used to unadvise the connection.
                tmpSink.m_StateChangedDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSink);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        // 
        // Wrapper methods for each of the Remove methods exposed by _IAlarmInputEvents_Event.
        //
        // Look for a sinkhelper that has the same delegate
        // that the caller is passing in and remove it from the list.  
        public void remove_StateChanged (_IAlarmInputEvents_StateChangedEventHandler handler)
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
                            _IAlarmInputEvents_SinkHelper tmpSink = ((_IAlarmInputEvents_SinkHelper)(m_aEventSinkHelpers[x]));
                            // Delegate equality matches on target and method rather than on
                            // instance. Only the first match is removed, and a handler that is not
                            // in the list is ignored.
                            if (tmpSink.m_StateChangedDelegate != null && (tmpSink.m_StateChangedDelegate.Equals(handler) == true)) {
                                m_aEventSinkHelpers.RemoveAt(x);
                                m_ConnectionPoint.Unadvise(tmpSink.m_dwCookie);
                                // The count predates RemoveAt, so 1 means the list is now empty.
                                if ((tmpNumEventSinkHelpers == 1)) {
                                    // No more cookies or sinks left, should let go of CP
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                // The loop must stop here because indices shift after RemoveAt.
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
        public _IAlarmInputEvents_EventProvider(object connectionPointContainer)
        {
            // Throws if the object is not a connection point container. The lookup is deferred to
            // the first add.
            m_ConnectionPointContainer = ((IConnectionPointContainer)(connectionPointContainer));
        }

        public void Dispose()
        {
            // SuppressFinalize after the direct call stops the runtime from finalizing this object
            // again.
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
