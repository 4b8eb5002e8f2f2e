namespace Ixdalin.VideoSDK.Divar700Lib {
    using System;
    using System.Runtime.InteropServices;
    using System.Collections;
    using System.Runtime.InteropServices.ComTypes;

    internal sealed partial class _IVideoInputEvents_EventProvider : _IVideoInputEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Holds one sink per successful add, in add order. It is null until Init runs and is set
        /// back to null when the last sink goes.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;
        // Connection point container
        private IConnectionPointContainer m_ConnectionPointContainer;

        private void Init()
        {
            IConnectionPoint tmpConnectionPoint;
            // IID of the outgoing event interface passed to FindConnectionPoint. The bytes follow
            // the layout Guid(byte[]) expects.
            Guid tmpIID = new System.Guid(new byte[] {0x31, 0xF1, 0x62, 0x5D, 
                0x11, 0x2E, 0x84, 0x4B, 0xB5, 0x28, 0x2F, 0xEF, 
                0x2F, 0x05, 0xAB, 0x09});
            // A throwing lookup leaves m_ConnectionPoint null, so a later add retries the whole
            // Init.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID, out tmpConnectionPoint);
            m_ConnectionPoint = tmpConnectionPoint;
            // initialize arraylist
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        // 
        // Wrapper methods for each of the Add methods exposed by _IVideoInputEvents_Event.
        //
        // Look up the connection point and initialize the connectionpointcontainer
        // member if you haven't done so already.  Then Create a sinkhelper, pass in the
        // delegate and add it to our list of sinks.  Insure that events can't be 
        // added or removed to the list while you are doing this.
        public void add_SignalStateChanged (_IVideoInputEvents_SignalStateChangedEventHandler handler)
        {
            // A critical section is required in the instance
            // where there are multiple event receivers that 
            // are running in separate threads.  One receiver
            // could be removing itself, as another adds itself
            // which can corrupt the multicast event delegates.
            System.Threading.Monitor.Enter(this);
            try {
                // A null connection point means no sink is advised, either because none was added
                // yet or because the last one was removed.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IVideoInputEvents_SinkHelper tmpSink = new _IVideoInputEvents_SinkHelper();
                int tmpCookie;
                // The sink is added to the list only after Advise succeeds, so every stored sink
                // has a valid cookie. Adding the same handler twice advises two separate sinks.
                m_ConnectionPoint.Advise(tmpSink, out tmpCookie);
                tmpSink.m_dwCookie = tmpCookie;
                // The cookie is used to unadvise the connection.
                tmpSink.m_SignalStateChangedDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSink);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        // 
        // Wrapper methods for each of the Remove methods exposed by _IVideoInputEvents_Event.
        //
        // Look for a sinkhelper that has the same delegate
        // that the caller is passing in and remove it from the list.  
        public void remove_SignalStateChanged (_IVideoInputEvents_SignalStateChangedEventHandler handler)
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
                            _IVideoInputEvents_SinkHelper tmpSink = ((_IVideoInputEvents_SinkHelper)(m_aEventSinkHelpers[x]));
                            // Equal delegates match even when they are different instances. Only
                            // the first matching sink is removed per call, and a handler that was
                            // never added is ignored.
                            if (tmpSink.m_SignalStateChangedDelegate != null && (tmpSink.m_SignalStateChangedDelegate.Equals(handler) == true)) {
                                m_aEventSinkHelpers.RemoveAt(x);
                                m_ConnectionPoint.Unadvise(tmpSink.m_dwCookie);
                                // This count predates RemoveAt, so a value of 1 means no sinks
                                // remain.
                                if ((tmpNumEventSinkHelpers == 1)) {
                                    // No more cookies or sinks left, should let go of CP
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    // Clearing both fields makes the next add look up the
                                    // connection point again and start a new list.
                                    m_aEventSinkHelpers = null;
                                }
                                // The stale count would be wrong after RemoveAt, so the loop must
                                // stop here.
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
        public _IVideoInputEvents_EventProvider(object connectionPointContainer)
        {
            // Throws if the object lacks IConnectionPointContainer. The lookup itself is deferred
            // to the first add.
            m_ConnectionPointContainer = ((IConnectionPointContainer)(connectionPointContainer));
        }

        public void Dispose()
        {
            // SuppressFinalize follows the direct call so the runtime does not finalize this
            // object a second time.
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
