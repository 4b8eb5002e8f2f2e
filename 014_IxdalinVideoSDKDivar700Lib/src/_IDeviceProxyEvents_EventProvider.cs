namespace Ixdalin.VideoSDK.Divar700Lib {
    using System;
    using System.Runtime.InteropServices;
    using System.Collections;
    using System.Runtime.InteropServices.ComTypes;

    internal sealed partial class _IDeviceProxyEvents_EventProvider : _IDeviceProxyEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Shared by all four events of this interface. Each add appends its own sink, and the list
        /// empties only when every event has no handlers left.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// One connection point serves all four events. It is released only when the shared list
        /// becomes empty, not when one event loses its last handler.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        // Connection point container
        private IConnectionPointContainer m_ConnectionPointContainer;

        private void Init()
        {
            IConnectionPoint tmpConnectionPoint;
            // IID of the outgoing event interface for the connection point lookup. The bytes are
            // in Guid(byte[]) order.
            Guid tmpIID = new System.Guid(new byte[] {0x8E, 0x3B, 0x8A, 0x7B, 
                0x7A, 0x68, 0x6E, 0x41, 0x9F, 0xEB, 0x91, 0xD0, 
                0x10, 0x31, 0x65, 0x0E});
            // If this throws, m_ConnectionPoint remains null and the next add of any of the four
            // events retries Init.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID, out tmpConnectionPoint);
            m_ConnectionPoint = tmpConnectionPoint;
            // initialize arraylist
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        // 
        // Wrapper methods for each of the Add methods exposed by _IDeviceProxyEvents_Event.
        //
        // Look up the connection point and initialize the connectionpointcontainer
        // member if you haven't done so already.  Then Create a sinkhelper, pass in the
        // delegate and add it to our list of sinks.  Insure that events can't be 
        // added or removed to the list while you are doing this.
        public void add_ConnectionStateChanged (_IDeviceProxyEvents_ConnectionStateChangedEventHandler handler)
        {
            // A critical section is required in the instance
            // where there are multiple event receivers that 
            // are running in separate threads.  One receiver
            // could be removing itself, as another adds itself
            // which can corrupt the multicast event delegates.
            System.Threading.Monitor.Enter(this);
            try {
                // Whichever event is added first triggers the lookup. Later adds for any event
                // reuse the same connection point.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IDeviceProxyEvents_SinkHelper tmpSink = new _IDeviceProxyEvents_SinkHelper();
                int tmpCookie;
                // Each sink is advised on its own and carries only this event's delegate. The
                // other delegate fields stay unset, so the matching in the remove methods skips
                // it. A failed Advise leaves the list untouched.
                m_ConnectionPoint.Advise(tmpSink, out tmpCookie);
                tmpSink.m_dwCookie = tmpCookie;
                // The cookie is used to unadvise the connection.
                tmpSink.m_ConnectionStateChangedDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSink);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        // 
        // Wrapper methods for each of the Remove methods exposed by _IDeviceProxyEvents_Event.
        //
        // Look for a sinkhelper that has the same delegate
        // that the caller is passing in and remove it from the list.  
        public void remove_ConnectionStateChanged (_IDeviceProxyEvents_ConnectionStateChangedEventHandler handler)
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
                            _IDeviceProxyEvents_SinkHelper tmpSink = ((_IDeviceProxyEvents_SinkHelper)(m_aEventSinkHelpers[x]));
                            // Sinks created for the other three events never hold this delegate,
                            // so they are passed over. Equals compares target and method, and only
                            // the first match is removed.
                            if (tmpSink.m_ConnectionStateChangedDelegate != null && (tmpSink.m_ConnectionStateChangedDelegate.Equals(handler) == true)) {
                                m_aEventSinkHelpers.RemoveAt(x);
                                m_ConnectionPoint.Unadvise(tmpSink.m_dwCookie);
                                // The count was read before RemoveAt, so 1 means the shared list
                                // is now empty across all four events.
                                if ((tmpNumEventSinkHelpers == 1)) {
                                    // No more cookies or sinks left, should let go of CP
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    // With both fields null, the next add of any event runs Init
                                    // again.
                                    m_aEventSinkHelpers = null;
                                }
                                // Leaving right after RemoveAt keeps indices and the stale count
                                // from going out of step.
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
        // Wrapper methods for each of the Add methods exposed by _IDeviceProxyEvents_Event.
        //
        // Look up the connection point and initialize the connectionpointcontainer
        // member if you haven't done so already.  Then Create a sinkhelper, pass in the
        // delegate and add it to our list of sinks.  Insure that events can't be 
        // added or removed to the list while you are doing this.
        public void add_DeviceEventReceived (_IDeviceProxyEvents_DeviceEventReceivedEventHandler handler)
        {
            // A critical section is required in the instance
            // where there are multiple event receivers that 
            // are running in separate threads.  One receiver
            // could be removing itself, as another adds itself
            // which can corrupt the multicast event delegates.
            System.Threading.Monitor.Enter(this);
            try {
                // Same lazy setup as the other adds: the first add of any event performs the
                // lookup.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _IDeviceProxyEvents_SinkHelper tmpSink = new _IDeviceProxyEvents_SinkHelper();
                int tmpCookie;
                // The sink is stored only after Advise succeeds. Adding the same handler twice
                // creates two sinks and two cookies.
                m_ConnectionPoint.Advise(tmpSink, out tmpCookie);
                tmpSink.m_dwCookie = tmpCookie;
                // The cookie is used to unadvise the connection.
                tmpSink.m_DeviceEventReceivedDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSink);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        // 
        // Wrapper methods for each of the Remove methods exposed by _IDeviceProxyEvents_Event.
        //
        // Look for a sinkhelper that has the same delegate
        // that the caller is passing in and remove it from the list.  
        public void remove_DeviceEventReceived (_IDeviceProxyEvents_DeviceEventReceivedEventHandler handler)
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
                            _IDeviceProxyEvents_SinkHelper tmpSink = ((_IDeviceProxyEvents_SinkHelper)(m_aEventSinkHelpers[x]));
                            // Only sinks made by add_DeviceEventReceived carry this delegate. Only
                            // one sink is removed per call.
                            if (tmpSink.m_DeviceEventReceivedDelegate != null && (tmpSink.m_DeviceEventReceivedDelegate.Equals(handler) == true)) {
                                m_aEventSinkHelpers.RemoveAt(x);
                                m_ConnectionPoint.Unadvise(tmpSink.m_dwCookie);
                                // A count of 1 here covers all four events, so the connection
                                // point is released only when the last sink of any kind goes.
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

        // 
        // Wrapper methods for each of the Add methods exposed by _IDeviceProxyEvents_Event.
        //
        // Look up the connection point and initialize the connectionpointcontainer
        // member if you haven't done so already.  Then Create a sinkhelper, pass in the
        // delegate and add it to our list of sinks.  Insure that events can't be 
        // added or removed to the list while you are doing this.
        public void add_ConfigurationChanged (_IDeviceProxyEvents_ConfigurationChangedEventHandler handler)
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
                _IDeviceProxyEvents_SinkHelper tmpSink = new _IDeviceProxyEvents_SinkHelper();
                int tmpCookie;
                // The sink is stored only after a successful Advise, so each list entry has a
                // cookie to unadvise.
                m_ConnectionPoint.Advise(tmpSink, out tmpCookie);
                tmpSink.m_dwCookie = tmpCookie;
                // The cookie is used to unadvise the connection.
                tmpSink.m_ConfigurationChangedDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSink);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        // 
        // Wrapper methods for each of the Remove methods exposed by _IDeviceProxyEvents_Event.
        //
        // Look for a sinkhelper that has the same delegate
        // that the caller is passing in and remove it from the list.  
        public void remove_ConfigurationChanged (_IDeviceProxyEvents_ConfigurationChangedEventHandler handler)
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
                            _IDeviceProxyEvents_SinkHelper tmpSink = ((_IDeviceProxyEvents_SinkHelper)(m_aEventSinkHelpers[x]));
                            // Matches by delegate equality among ConfigurationChanged sinks only,
                            // and removes the first match.
                            if (tmpSink.m_ConfigurationChangedDelegate != null && (tmpSink.m_ConfigurationChangedDelegate.Equals(handler) == true)) {
                                m_aEventSinkHelpers.RemoveAt(x);
                                m_ConnectionPoint.Unadvise(tmpSink.m_dwCookie);
                                // The pre-removal count of 1 means the shared list is now empty.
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

        // 
        // Wrapper methods for each of the Add methods exposed by _IDeviceProxyEvents_Event.
        //
        // Look up the connection point and initialize the connectionpointcontainer
        // member if you haven't done so already.  Then Create a sinkhelper, pass in the
        // delegate and add it to our list of sinks.  Insure that events can't be 
        // added or removed to the list while you are doing this.
        public void add_AlarmStateChanged (_IDeviceProxyEvents_AlarmStateChangedEventHandler handler)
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
                _IDeviceProxyEvents_SinkHelper tmpSink = new _IDeviceProxyEvents_SinkHelper();
                int tmpCookie;
                // The sink is stored only after Advise succeeds. A duplicate handler gets a
                // separate sink and cookie.
                m_ConnectionPoint.Advise(tmpSink, out tmpCookie);
                tmpSink.m_dwCookie = tmpCookie;
                // The cookie is used to unadvise the connection.
                tmpSink.m_AlarmStateChangedDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSink);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        // 
        // Wrapper methods for each of the Remove methods exposed by _IDeviceProxyEvents_Event.
        //
        // Look for a sinkhelper that has the same delegate
        // that the caller is passing in and remove it from the list.  
        public void remove_AlarmStateChanged (_IDeviceProxyEvents_AlarmStateChangedEventHandler handler)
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
                            _IDeviceProxyEvents_SinkHelper tmpSink = ((_IDeviceProxyEvents_SinkHelper)(m_aEventSinkHelpers[x]));
                            // Sinks from the other events leave this field unset and are skipped.
                            // Only the first equal delegate is removed.
                            if (tmpSink.m_AlarmStateChangedDelegate != null && (tmpSink.m_AlarmStateChangedDelegate.Equals(handler) == true)) {
                                m_aEventSinkHelpers.RemoveAt(x);
                                m_ConnectionPoint.Unadvise(tmpSink.m_dwCookie);
                                // This test against the count taken before RemoveAt is true only
                                // when no sink of any event remains.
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
        public _IDeviceProxyEvents_EventProvider(object connectionPointContainer)
        {
            // Throws if the object is not a connection point container. No lookup happens before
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
